/*
 * Collects shared helpers for a desktop game on macOS: random numbers drawn from
 * ObjectCopier.RandomInt, routines that move a value toward a target by a bounded step per call,
 * sine-based oscillators, string checks and formatting, and native services through AppKit,
 * Foundation and IOKit (alerts, open panels, the recent-documents list and mouse or trackpad
 * acceleration). Popups and quitting share static fields: ShowPopupForGame stores a pending alert
 * and exits the game, and FinishShutdown, run once the loop has stopped, shows that alert and runs
 * the stored callbacks. The nested Animator, Tweener, AngleDriver, SineWave and Cooldown classes
 * read GameTime and FixedStepSeconds from an AppGame on each update. FileChangeMonitor and
 * PeriodicFileWatch poll a file's write time on wall-clock time, the watch doing so from a
 * System.Timers thread.
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.Xna.Framework;

using Engine;

using Foundation;
using AppKit;

using Hud;

namespace App
{
    public static class DesktopHelper
    {
        #region MAC -Trackpad

        /// <summary>
        /// Key strings for the HID acceleration calls. Each is wrapped in an NSString, its native
        /// Handle is passed to IOHIDGet/SetAccelerationWithKey, and the NSString is disposed right
        /// after that call.
        /// </summary>
        const string HID_TRACKPAD_ACCLERATION_TYPE = "HIDTrackpadAcceleration";
        const string HID_MOUSE_ACCLERATION_TYPE = "HIDMouseAcceleration";

        /// <summary>
        /// Native IOKit entry points. Callers treat a zero handle from NXOpenEventStatus as failure
        /// and close each handle they open with NXCloseEventStatus once both keys are done.
        /// </summary>
        [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "NXOpenEventStatus")]
        static extern uint NXOpenEventStatus();

        [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "NXCloseEventStatus")]
        static extern void NXCloseEventStatus (uint c);

        /// <summary>
        /// Callers treat a non-zero return as failure for that key only. The read variant writes
        /// the value through the ref double, which callers point straight at an
        /// AccelerationSettings field.
        /// </summary>
        [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOHIDGetAccelerationWithKey")]
        static extern int IOHIDGetAccelerationWithKey (uint c, IntPtr p, ref double v);

        [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOHIDSetAccelerationWithKey")]
        static extern int IOHIDSetAccelerationWithKey (uint c, IntPtr p, double v);


        const int RETURN_FALSE = 0;
        /// <summary>
        /// Set by the first EnsureRecentDocsLoaded call so that the recent-document list is read
        /// only once per run.
        /// </summary>
        static bool RecentSet = false;

        #endregion

        /// <summary>
        /// Index 0 holds "??" so that a month number from 1 to 12 indexes these arrays directly,
        /// e.g. MonthAbbreviations[3] is "Mar".
        /// </summary>
        public static readonly string[] MonthNames = new string[] { "??", "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
        public static readonly string[] MonthAbbreviations = new string[] { "??", "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
        public static readonly string[] MonthAbbreviationsUpper = new string[] { "??", "JAN", "FEB", "MAR", "APR", "MAY", "JUN", "JUL", "AUG", "SEP", "OCT", "NOV", "DEC" };
        /// <summary>
        /// Day arrays start at Sunday, matching System.DayOfWeek, where Sunday is 0.
        /// </summary>
        public static readonly string[] DayNames = new string[] { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
        public static readonly string[] DayAbbreviations = new string[] { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };

        /// <summary>
        /// False while the game loop runs. FinishShutdown sets it to true, after which
        /// ShowPopupForGame shows its alert at once and QuitGame runs its callback directly instead
        /// of exiting again.
        /// </summary>
        private static bool Ignore = false;
        /// <summary>
        /// The pending popup. PopupStyle.None here means nothing is pending; the popup methods fill
        /// these fields and PopupDoIt clears them after showing the alert.
        /// </summary>
        private static PopupStyle _popupType = PopupStyle.None;
        private static string _popupHeading = "";
        private static string _popupMessage = "";
        private static ExitCallback _popupExit = null;
        /// <summary>
        /// Callback stored by QuitGame; FinishShutdown runs it after the game has exited.
        /// </summary>
        private static ExitCallback _onLaterExit = null;
        /// <summary>
        /// Unit names indexed by how many times FormatByteSize divided the value by 1024.
        /// </summary>
        private static readonly string[] prefix = new string[] { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };

        // get random float
        public static float RandomFloat(float max, bool invertSign = false)
        {
            // The sign of max is dropped. A step size is chosen from the magnitude of max, a
            // random integer below max scaled up is drawn, and it is scaled back down, so the
            // result falls in [0, max) on a fixed grid. Example: max 0.5 gives randomMax 5000, the
            // remainder is in 0..4999, and after multiplying by 0.0001 the result is in 0 to
            // 0.4999. When max is so small that randomMax truncates to 0, the method returns 0.
            float v = 0;
            int randomMax;

            if (max < 0)
            {
                 max = -max;
            }

            // Below 0.01 the grid step is 0.000001. Each following branch makes the step ten times
            // coarser, and from 100 upward whole numbers are returned.
            if (max < 0.01f)
            {
                randomMax = (int)(max * 1000000.0f);

                if (randomMax == 0) return 0;

                v = (float)((ObjectCopier.RandomInt() % randomMax) * 0.000001);
            }
            else if (max < 0.1f)
            {
                randomMax = (int)(max * 100000.0f);

                if (randomMax == 0) return 0;

                v = (float)((ObjectCopier.RandomInt() % randomMax) * 0.00001);
            }
            else if (max < 1)
            {
                randomMax = (int)(max * 10000.0f);

                if (randomMax == 0) return 0;

                v = (((ObjectCopier.RandomInt() % randomMax) * 0.0001f));
            }
            else if (max < 10)
            {
                randomMax = (int)(max * 1000.0f);

                if (randomMax == 0) return 0;

                v = (((ObjectCopier.RandomInt() % randomMax) * 0.001f));
            }
            else if (max < 100)
            {
                randomMax = (int)(max * 100.0f);

                if (randomMax == 0) return 0;

                v = (((ObjectCopier.RandomInt() % randomMax) * 0.01f));
            }
            else
            {
                randomMax = (int)max;

                if (randomMax == 0) return 0;

                v = (float)((ObjectCopier.RandomInt() % randomMax));
            }


            // Only logs when the value falls outside [0, max); the value is still returned
            // unchanged.
            if (v < 0 || v >= max)
            {
                Log2.Error("Function not working properly");
            }

            // Negates in the cases where a second random draw is even.
            if (invertSign) if (ObjectCopier.RandomInt() % 2 == 0) v = -v;


            return v;
        }
        /// <summary>
        /// Narrows to float and goes through RandomFloat, so the result has float precision and
        /// RandomFloat's grid steps.
        /// </summary>
        public static double RandomDouble(double max, bool invertSign = false)
        {
            return RandomFloat((float)max, invertSign);
        }

        /*
         * Returns -1 or 1
         */
        public static int RandomSign()
        {
            // The remainder of 0 or 1 maps to -1 or 1 through times two minus one.
            return ((ObjectCopier.RandomInt() % 2) * 2 - 1);
        }

        /// <summary>
        /// For maxp of 1 or more, returns false only when the remainder modulo maxp + 1 is zero.
        /// RollChance(1) works modulo 2, so the file's other helpers use it as a coin flip. A maxp
        /// below 1 always gives false.
        /// </summary>
        public static bool RollChance (int maxp)
        {
            if (maxp < 1)
            {
                return false;
            }

            if ((ObjectCopier.RandomInt () % (maxp + 1)) > 0)
            {
                return true;
            }

            return false;
        }
        // true with a chance of one in maxp
        public static bool RollOneIn(int maxp)
        {
            // A maxp of 0, 1 or below always succeeds; otherwise the result is true when the
            // remainder modulo maxp is zero.
            if (maxp <= 1)
            {
                return true;
            }

            if ((ObjectCopier.RandomInt() % maxp) == 0)
            {
                return true;
            }

            return false;
        }


        // get random float 
        public static float RandomRangeFloat(float min, float max, bool invertSign = false)
        {
            // Draws RandomFloat(max - min) and adds min, so the grid step depends on the width of
            // the range. Example: min 2 and max 5 call RandomFloat(3), which has 0.001 steps,
            // giving 2 to 4.999.
            float value;

            // Will never be able to create a valid random range
            if (min >= max)
            {
                // When the range is empty or inverted, min comes back unchanged, or with
                // invertSign a coin flip chooses between min and -min.
                if (invertSign)
                {
                    return RollChance (1) ? min : -min;
                }

                return min;
            }

            value = RandomFloat(max - min) + min;

            // Negating after the range is applied gives a value in (-max, -min], not a value
            // mirrored inside the range.
            if (invertSign && RollChance(1))
            {
                value = -value;
            }

            return value;
        }
        public static double RandomRangeDouble(double min, double max, bool invertSign = false)
        {
            double value;

            // Will never be able to create a valid random range
            if (min >= max)
            {
                if (invertSign)
                {
                    return RollChance(1) ? min : -min;
                }

                return min;
            }

            // Same flow as RandomRangeFloat, but through RandomDouble, so the computation is still
            // done in float.
            value = RandomDouble(max - min) + min;

            if (invertSign && RollChance(1))
            {
                value = -value;
            }

            return value;
        }
        public static int RandomRangeInt(int min, int max, bool invertSign = false)
        {
            int value;

            // Will never be able to create a valid random range
            if (min >= max)
            {
                if (invertSign)
                {
                    return RollChance(1) ? min : -min;
                }

                return min;
            }

            // The upper bound is exclusive. Example: min 3 and max 7 use the remainder modulo 4,
            // which is 0..3, plus 3, giving 3 to 6.
            value = ObjectCopier.RandomInt() % (max - min) + min;

            if (invertSign && RollChance (1))
            {
                value = -value;
            }

            return value;
        }

        public static uint RandomRangeUInt (uint min, uint max)
        {
            if (min >= max)
            {
                return min;
            }

            uint range = max - min;

            if (range == 0)
            {
                return min;
            }

            // The arithmetic is done in long so that adding the remainder to min is not done in
            // uint before the final cast.
            return (uint)((long)min + (ObjectCopier.RandomInt() % (long)range));
        }


        // true if the values differ by less than 0.001 relative to the larger one
        public static bool NearlyEqual(float smallerCoord, float biggerCoord)
        {
            // An absolute check through MathUtil.NearlyEqual comes first. If it fails, the gap is
            // measured relative to the second argument, or to the first when the second is zero.
            // Example: 1000 and 1000.5 give a ratio of about 0.0005 and count as equal; 1 and 1.01
            // give about 0.0099 and do not.
            if (MathUtil.NearlyEqual(smallerCoord, biggerCoord))
            {
                return true;
            }

            float ratio;
            // Two zeros were already handled by the absolute check, but the final else still
            // returns true so that no division by zero is reached.
            if (biggerCoord != 0)
            {
                ratio = (biggerCoord - smallerCoord) / biggerCoord;
            }
            else if (smallerCoord != 0)
            {
                ratio = (biggerCoord - smallerCoord) / smallerCoord;
            }
            else return true;

            if (ratio < 0)
            {
                ratio = -ratio;
            }

            // The tolerance here is 0.001; RoughlyEqual uses the same steps with 0.1.
            if (ratio < 0.001)
            {
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Same steps as NearlyEqual with a ten-percent tolerance. Example: 10 and 10.9 give 0.9 /
        /// 10.9, about 0.083, so the result is true.
        /// </summary>
        public static bool RoughlyEqual(float smallerCoord, float biggerCoord)
        {
            if (MathUtil.NearlyEqual(smallerCoord, biggerCoord))
            {
                return true;
            }

            float ratio;
            if (biggerCoord != 0)
            {
                ratio = (biggerCoord - smallerCoord) / biggerCoord;
            }
            else if (smallerCoord != 0)
            {
                ratio = (biggerCoord - smallerCoord) / smallerCoord;
            }
            else return true;

            if (ratio < 0)
            {
                ratio = -ratio;
            }

            if (ratio < 0.1)
            {
                return true;
            }
            else return false;
        }


        /// <summary>
        /// The distance is the largest per-axis gap, not the Euclidean length. All axes are scaled
        /// by the same fraction, so the direction is kept and no axis moves more than maxDelta.
        /// Example: source (0,0,0), destination (10,4,0) and maxDelta 2 give a fraction of 0.2, the
        /// source becomes (2,0.8,0), actualRatio is 0.2 and the result is false. actualRatio stays
        /// 0 when the points already match.
        /// </summary>
        public static bool MoveTowards3D(ref Vector3 source, in Vector3 des, float maxDelta, out float actualRatio)
        {
            actualRatio = 0;

            Vector3 diffAbs;
            diffAbs.X = des.X - source.X;
            Vector3 abs;
            abs.X = MathUtil.Abs(diffAbs.X);

            diffAbs.Y = des.Y - source.Y;
            abs.Y = MathUtil.Abs(diffAbs.Y);

            diffAbs.Z = des.Z - source.Z;
            abs.Z = MathUtil.Abs(diffAbs.Z);

            float diff;
            // Picks the largest absolute component out of the three.
            if (abs.X > abs.Y)
            {
                diff = abs.X;
            }
            else
            {
                diff = abs.Y;
            }
            if (abs.Z > diff)
            {
                diff = abs.Z;
            }

            // Is there anything to do?
            if (MathUtil.NearlyEqual(diff, 0f))
            {
                // yes, done
                return true;
            }

            // No, must be carefull about 0/0 and x/0 divisions
            float normalised;
            // A fraction above 1 would overshoot, so a gap smaller than maxDelta closes fully with
            // fraction 1. A maxDelta of 0 gives a fraction of 0, so the point never moves.
            if (diff >= maxDelta)
            {
                normalised = maxDelta / diff;
            }
            else
            {
                normalised = 1.0f;
            }


            // Movement
            source.X += diffAbs.X * normalised;
            source.Y += diffAbs.Y * normalised;
            source.Z += diffAbs.Z * normalised;

            actualRatio = normalised;

            // True means this call closed the remaining gap.
            if (MathUtil.NearlyEqual(normalised, 1f))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same stepping as MoveTowards3D with no ratio output. It reports arrival once the
        /// fraction moved this call is at least 1 minus allowedAbsRatioForLastFrame. Example: an
        /// allowance of 0.1 and a fraction of 0.95 return true while 5 percent of that gap is still
        /// left.
        /// </summary>
        public static bool ApproachVector3(ref Vector3 source, Vector3 des, float maxDelta, float allowedAbsRatioForLastFrame)
        {
            Vector3 diffAbs;
            diffAbs.X = des.X - source.X;
            Vector3 abs;
            abs.X = MathUtil.Abs(diffAbs.X);

            diffAbs.Y = des.Y - source.Y;
            abs.Y = MathUtil.Abs(diffAbs.Y);

            diffAbs.Z = des.Z - source.Z;
            abs.Z = MathUtil.Abs(diffAbs.Z);

            float diff;
            if (abs.X > abs.Y)
            {
                diff = abs.X;
            }
            else
            {
                diff = abs.Y;
            }
            if (abs.Z > diff)
            {
                diff = abs.Z;
            }
            if (MathUtil.NearlyEqual(diff, 0f))
            {
                return true;
            }

            float move;
            if (diff >= maxDelta)
            {
                move = maxDelta / diff;
            }
            else
            {
                move = 1.0f;
            }

            source.X += diffAbs.X * move;
            source.Y += diffAbs.Y * move;
            source.Z += diffAbs.Z * move;

            if (move >= 1.0f - allowedAbsRatioForLastFrame)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Two-axis form of MoveTowards3D; it reports arrival only when the fraction moved is close
        /// to 1.
        /// </summary>
        public static bool MoveTowards2D(ref Vector2 source, Vector2 destination, float maxDelta)
        {
            Vector2 diffAbs;
            diffAbs.X = destination.X - source.X;
            Vector2 abs;
            abs.X = MathUtil.Abs(diffAbs.X);

            diffAbs.Y = destination.Y - source.Y;
            abs.Y = MathUtil.Abs(diffAbs.Y);

            float diff;
            if (abs.X > abs.Y)
            {
                diff = abs.X;
            }
            else
            {
                diff = abs.Y;
            }
            if (MathUtil.NearlyEqual(diff, 0f))
            {
                return true;
            }

            float move;
            if (diff >= maxDelta)
            {
                move = maxDelta / diff;
            }
            else
            {
                move = 1.0f;
            }

            source.X += diffAbs.X * move;
            source.Y += diffAbs.Y * move;
            if (MathUtil.NearlyEqual(move, 1f))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Four-axis form of MoveTowards3D, stepping W along with X, Y and Z.
        /// </summary>
        public static bool MoveTowards4D(ref Vector4 source, Vector4 des, float maxDelta, out float actualRatio)
        {
            actualRatio = 0;


            Vector4 diffAbs;
            diffAbs.X = des.X - source.X;
            Vector4 abs;
            abs.X = MathUtil.Abs(diffAbs.X);

            diffAbs.Y = des.Y - source.Y;
            abs.Y = MathUtil.Abs(diffAbs.Y);

            diffAbs.Z = des.Z - source.Z;
            abs.Z = MathUtil.Abs(diffAbs.Z);

            diffAbs.W = des.W - source.W;
            abs.W = MathUtil.Abs(diffAbs.W);


            float diff;
            if (abs.X > abs.Y)
            {
                diff = abs.X;
            }
            else
            {
                diff = abs.Y;
            }
            if (abs.Z > diff)
            {
                diff = abs.Z;
            }
            if (abs.W > diff)
            {
                diff = abs.W;
            }

            // Is there anything to do?
            if (MathUtil.NearlyEqual(diff, 0f))
            {
                // yes, done
                return true;
            }

            // No, must be carefull about 0/0 and x/0 divisions
            float normalised;
            if (diff >= maxDelta)
            {
                normalised = maxDelta / diff;
            }
            else
            {
                normalised = 1.0f;
            }


            // Movement
            source.X += diffAbs.X * normalised;
            source.Y += diffAbs.Y * normalised;
            source.Z += diffAbs.Z * normalised;
            source.W += diffAbs.W * normalised;

            actualRatio = normalised;

            if (MathUtil.NearlyEqual(normalised, 1f))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Treats R, G, B and A as the four components of MoveTowards4D, so the largest channel gap
        /// sets the fraction for all four channels.
        /// </summary>
        public static bool MoveTowardsColour(ref ColourRGBA source, ColourRGBA des, float maxDelta, out float actualRatio)
        {
            actualRatio = 0;


            Vector4 diffAbs;
            diffAbs.X = des.R - source.R;
            Vector4 abs;
            abs.X = MathUtil.Abs(diffAbs.X);

            diffAbs.Y = des.G - source.G;
            abs.Y = MathUtil.Abs(diffAbs.Y);

            diffAbs.Z = des.B - source.B;
            abs.Z = MathUtil.Abs(diffAbs.Z);

            diffAbs.W = des.A - source.A;
            abs.W = MathUtil.Abs(diffAbs.W);


            float diff;
            if (abs.X > abs.Y)
            {
                diff = abs.X;
            }
            else
            {
                diff = abs.Y;
            }
            if (abs.Z > diff)
            {
                diff = abs.Z;
            }
            if (abs.W > diff)
            {
                diff = abs.W;
            }

            // Is there anything to do?
            if (MathUtil.NearlyEqual(diff, 0f))
            {
                // yes, done
                return true;
            }

            // No, must be carefull about 0/0 and x/0 divisions
            float normalised;
            if (diff >= maxDelta)
            {
                normalised = maxDelta / diff;
            }
            else
            {
                normalised = 1.0f;
            }


            // Movement
            source.R += diffAbs.X * normalised;
            source.G += diffAbs.Y * normalised;
            source.B += diffAbs.Z * normalised;

            source.A += diffAbs.W * normalised;

            // Clamp runs after all four channels have moved and before the fraction is reported.
            source.Clamp();

            actualRatio = normalised;

            if (MathUtil.NearlyEqual(normalised, 1f))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Moves ptr by move toward target, snaps to target on reaching or passing it, and returns
        /// true. Exact equality also returns true. Example: 0.9 toward 1 with move 0.25 gives 1.15,
        /// which is snapped to 1. Equality here is exact, unlike in StepTowardsNearest.
        /// </summary>
        public static bool StepToward(ref float ptr, float target, float move)
        {
            if (ptr < target)
            {
                ptr 	+= move;
                if (ptr >= target)
                {
                    ptr = target;
                    return true;
                }
            }
            else if (ptr > target)
            {
                ptr		-= move;
                if (ptr <= target)
                {
                    ptr = target;
                    return true;
                }
            }
            else return true;

            return false;
        }
        // Min/Max
        public static void ClampFloat (ref float v, float min, float max)
        {
            // The upper bound is applied last, so when min is above max the result is max.
            // Example: min 5, max 3 and v 1 end at 3.
            if (v < min)
            {
                v = min;
            }
            if (v > max)
            {
                v = max;
            }
        }

        /// <summary>
        /// Uses MathUtil.NearlyEqual before and after the step. When the tolerance is met after a
        /// step, ptr is left where it landed and is not set to target; it is only snapped when the
        /// step passes target.
        /// </summary>
        public static bool StepTowardsNearest(ref float ptr, float target, float move)
        {
            if (MathUtil.NearlyEqual(ptr, target))
            {
                return true;
            }

            if (ptr < target)
            {
                ptr 	+= move;
                if (ptr > target)
                {
                    ptr = target;
                    return true;
                }
                // A tiny leftover gap counts as arrival here, so callers do not wait an extra call
                // for it.
                if (MathUtil.NearlyEqual(ptr, target))
                {
                    return true;
                }
            }
            else
            {
                ptr		-= move;
                if (ptr < target)
                {
                    ptr = target;
                    return true;
                }
                if (MathUtil.NearlyEqual(ptr, target))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Works like StepTowardsNearest, with moveUp used when ptr is below target and moveDown
        /// when it is above.
        /// </summary>
        public static bool StepTowardsAsymmetric(ref float ptr, float target, float moveUp, float moveDown)
        {
            if (MathUtil.NearlyEqual(ptr, target))
            {
                return true;
            }

            if (ptr < target)
            {
                ptr += moveUp;
                if (ptr > target)
                {
                    ptr = target;
                    return true;
                }
                if (MathUtil.NearlyEqual(ptr, target))
                {
                    return true;
                }
            }
            else
            {
                ptr -= moveDown;
                if (ptr < target)
                {
                    ptr = target;
                    return true;
                }
                if (MathUtil.NearlyEqual(ptr, target))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns false until GameTime reaches ptr. After that it sets the next deadline inc after
        /// the current time, not after the old deadline, so late calls do not catch up missed
        /// intervals. A ptr of 0 fires on the first call.
        /// </summary>
        public static bool AdvanceDeadline(AppGame g, ref double ptr, double inc)
        {
            if (g.GameTime < ptr) return false;
            ptr = g.GameTime + inc;
            return true;
        }



        /// <summary>
        /// This is the standard cross product of edges p1→p2 and p2→p3 with its sign flipped. Zero
        /// means collinear, and the sign tells the turn direction. Example: (0,0), (1,0), (1,1)
        /// give 0·0 − 1·1 = −1.
        /// </summary>
        public static float CrossProduct2D(ref Vector2 p1, ref Vector2 p2, ref Vector2 p3)
        {
            return ((p2.Y - p1.Y) * (p3.X - p2.X) - (p2.X - p1.X) * (p3.Y - p2.Y));
        }
        /// <summary>
        /// The same formula using X and Z; Y is ignored, so the points are taken as lying in the
        /// X-Z plane.
        /// </summary>
        public static float CrossProduct3D(ref Vector3 p1, ref Vector3 p2, ref Vector3 p3)
        {
            return ((p2.Z - p1.Z) * (p3.X - p2.X) - (p2.X - p1.X) * (p3.Z - p2.Z));
        }

        /// <summary>
        /// Dot product of p2→p1 and p2→p3, measuring the angle at p2: positive when acute, zero at
        /// a right angle, negative when obtuse. Example: (1,0), (0,0), (0,1) give 0.
        /// </summary>
        public static float DotProduct2D(ref Vector2 p1, ref Vector2 p2, ref Vector2 p3)
        {
            return ((p1.X - p2.X) * (p3.X - p2.X) + (p1.Y - p2.Y) * (p3.Y - p2.Y));
        }
        /// <summary>
        /// X and Z only, as in CrossProduct3D.
        /// </summary>
        public static float DotProduct3D(ref Vector3 p1, ref Vector3 p2, ref Vector3 p3)
        {
            return ((p1.X - p2.X) * (p3.X - p2.X) + (p1.Z - p2.Z) * (p3.Z - p2.Z));
        }

        /// <summary>
        /// Below 12288 the table rounds to the nearest power of two, with each cut-off at 1.5 times
        /// a power. For example 5 gives 4, 6 gives 8 and 700 gives 512. Inputs of 0 and 1 give 2.
        /// </summary>
        public static uint NextPowerOfTwo (uint v)
        {
            if (v < 2)
                v = 2;
            else if (v < 6)
                v = 4;
            else if (v < 12)
                v = 8;
            else if (v < 24)
                v = 16;
            else if (v < 48)
                v = 32;
            else if (v < 96)
                v = 64;
            else if (v < 192)
                v = 128;
            else if (v < 384)
                v = 256;
            else if (v < 768)
                v = 512;
            else if (v < 1536)
                v = 1024;
            else if (v < 3072)
                v = 2048;
            else if (v < 6144)
                v = 4096;
            else if (v < 12288)
                v = 8192;
            else
            {
                // From 12288 upward it returns the smallest power of two not below v; for example
                // 12288 gives 16384.
                uint p = 1;
                while (p < v)
                {
                    p <<= 1;
                }
                return p;
            }

            return v;
        }

        /// <summary>
        /// Moves ptr by sign times delta. When ptr reaches top while rising, or bottom while
        /// falling, ptr is clamped, sign is reversed and the result is true. Example: 0.9 rising by
        /// 0.2 toward top 1 becomes 1.1, then 1, with sign −1. A sign of 0 never moves and never
        /// bounces.
        /// </summary>
        public static bool BounceValue (ref float ptr, ref sbyte sign, float bottom, float top, float delta)
        {
            ptr += (sign * delta);

            if (sign > 0)
            {
                if (ptr >= top)
                {
                    sign *= -1;
                    ptr = top;
                    return true;
                }
            }
            else if (sign < 0)
            {
                if (ptr <= bottom)
                {
                    sign *= -1;
                    ptr = bottom;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Advances the angle (radians) by twice the speed and returns the matching point on a sine
        /// wave in the range 0..1. signalTrue is set whenever a cycle is completed.
        /// </summary>
        public static float SineOscillate(ref float angle, float speed, out bool signalTrue)
        {
            // The angle moves by twice speed per call and is kept in [−1.5707964, 12.566371) by
            // adding or subtracting 12.566371. Each wrap sets signalTrue.
            signalTrue = false;

            float previous = angle;

            angle += 2.0f * speed;

            if (angle >= 12.566371f)
            {
                angle -= 12.566371f;
                signalTrue = true;
            }
            else if (angle < -1.5707964f)
            {
                angle += 12.566371f;
                signalTrue = true;
            }

            if (signalTrue == false)
            {
                // Also flags a step where the angle went down or crossed 6.2831855 upward, so with
                // a positive speed a flag comes at the end of each sine period inside the wrap
                // range.
                if (previous > angle || (previous < 6.2831855f && angle >= 6.2831855f))
                {
                    signalTrue = true;
                }
            }

            // The two added constants sum to three quarters of a turn, so this is (1 − cos angle)
            // / 2. Angle 0 gives 0, 3.1415927 gives 1, and 6.2831855 gives 0 again.
            return (((float)Math.Sin(angle + 3.1415927f + 1.5707964f) + 1.0f) / 2.0f);
        }
        /// <summary>
        /// Same oscillation with the cycle flag discarded.
        /// </summary>
        public static float SineOscillateSimple(ref float angle, float speed)
        {
            bool wrapped;

            return SineOscillate(ref angle, speed, out wrapped);
        }

        /// <summary>
        /// Wraps once per 6.2831855. The output is also (1 − cos angle) / 2, so it rises 0 → 1 → 0
        /// smoothly over one wrap period. Unlike SineOscillate, negative angles are not wrapped.
        /// </summary>
        public static float InvertedSineWave(ref float angle, float speed, out bool wrapped)
        {
            wrapped = false;

            angle += 2.0f * speed;

            if (angle >= 6.2831855f)
            {
                angle -= 6.2831855f;
                wrapped = true;
            }

            // Subtracting the shifted sine from 1 turns the cosine peak at angle 0 into a value of
            // 0 at the start.
            return (1.0f - ((float)Math.Sin(angle + 1.5707964f) + 1.0f) / 2.0f);
        }
        /// <summary>
        /// Same curve as InvertedSineWave, but the angle wraps at 3.1415927. Each period only rises
        /// from 0 to 1, then drops back to near 0 on the wrap, which sets wrapped.
        /// </summary>
        public static float HalfSineWave(ref float angle, float speed, out bool wrapped)
        {
            wrapped = false;
            angle += 2.0f * speed;

            // Animator's SmoothRamp and SmoothLoop modes rely on this half-period wrap to signal
            // that the rise is complete.
            if (angle >= 3.1415927f)
            {
                angle -= 3.1415927f;
                wrapped = true;
            }

            return (1.0f - ((float)Math.Sin(angle + 1.5707964f) + 1.0f) / 2.0f);
        }

        /// <summary>
        /// When v rounded to hundredths matches v within MathUtil.NearlyEqual, it is printed with
        /// "N2", which follows the current culture's separators. Otherwise the rounded thousandths
        /// remainder is appended after another dot. Example: 1.234 rounds to 1.23, the remainder
        /// 0.004 gives 4, and the output is "1.23.4".
        /// </summary>
        public static string FormatFloat(float v)
        {
            float v2 = MathUtil.Round(v * 100f) / 100.0f;
            if (MathUtil.NearlyEqual(v2, v))
            {
                return v.ToString("N2");
            }

            int d = MathUtil.Round((v - v2) * 1000f);
            return v.ToString("N2") + "." + d.ToString();
        }


        // Reports true/false
        public static bool IsImageFile(string p)
        {
            // Only a non-null string of length 4 or more is tested further.
            if (p == null || StringExtensions.IsNullOrEmpty(p))
            {
                return false;
            }

            int l = p.Length;
            if (l < 4)
            {
                return false;
            }

            // The loop keeps overwriting dotPos, so the last dot in the string decides the
            // extension.
            int dotPos = -1;
            for (int t = 0; t < l; t++)
            {
                if (p[t] == '.')
                {
                    dotPos = t;
                }
            }

            // The dot must not be the first character and must have at least three characters
            // after it. So ".bmp" and "a.jp" fail, while "a.bmp" passes.
            if (dotPos < 1 || dotPos >= l - 3)
            {
                return false;
            }

            // Only jpg, jpeg, tga and bmp are accepted, compared ordinally and ignoring case.
            string ext = p.Substring(dotPos + 1);

            if (StringExtensions.EqualsOrdinalIgnoreCase(ext, "jpg"))
            {
                return true;
            }

            if (StringExtensions.EqualsOrdinalIgnoreCase(ext, "jpeg"))
            {
                return true;
            }

            if (StringExtensions.EqualsOrdinalIgnoreCase(ext, "tga"))
            {
                return true;
            }

            if (StringExtensions.EqualsOrdinalIgnoreCase(ext, "bmp"))
            {
                return true;
            }

            return false;
        }

        // returns whether email address appears formed correctly
        public static bool IsValidEmail(string str, int maxSize = -1)
        {
            // Checks structure only: null or empty strings are rejected, and fewer than 3
            // characters fail.
            if (str == null || StringExtensions.IsNullOrEmpty(str))
            {
                return false;
            }

            int l = str.Length;
            if (l < 3)
                return false;
            // When maxSize is positive, the length must be strictly below it, so maxSize 10 allows
            // at most 9 characters.
            if (maxSize > 0)
                if (l >= maxSize)
                    return false;

            // any space or other weird characters check
            for (int t = 0; t < l; t++)
            {
                // Rejects spaces and every control character, since all of them are at or below '
                // '.
                if (str[t] <= ' ')
                {
                    return false;
                }
            }

            // check if there is exactly one '@' character
            int count = 0;
            // First pass: exactly one '@' is required.
            for (int t = 0; t < l; t++)
            {
                if (str[t] == '@')
                {
                    count++;
                }
            }

            if (count != 1)
            {
                return false;
            }

            // check if there is at least one '.' after the '@'
            int dot_after_at_count = 0;
            // The counter is reused. With a single '@', count is 1 exactly for the characters
            // after it, so this counts dots in the domain part. "a@bc" fails here.
            count = 0;
            for (int t = 0; t < l; t++)
            {
                if (str[t] == '@')
                {
                    count++;
                }
                if (count == 1 && str[t] == '.')
                {
                    dot_after_at_count++;
                }
            }

            if (dot_after_at_count == 0)
            {
                return false;
            }

            int lead = 0;
            int tail = 0;
            count = 0;
            for (int t = 0; t < l; t++)
            {
                if (str[t] == '@')
                {
                    count++;
                }
                if (count == 0 && str[t] != '@')
                {
                    lead++;
                }
                if (count == 1 && str[t] != '@')
                {
                    tail++;
                }
            }

            if (lead == 0 || tail == 0)
            {
                return false;
            }

            return true;
        }

        // Get users name
        public static string CurrentUserName()
        {
            return Environment.UserName;
        }

        /// <summary>
        /// Only one popup can be pending at a time, so a second request is logged and dropped. A
        /// style of None, or a heading and message that are both empty, is rejected. During the
        /// game loop the popup is stored and the game is told to exit; FinishShutdown shows it
        /// afterwards. Once Ignore is set, the popup is shown at once.
        /// </summary>
        public static void ShowPopupForGame(AppGame a, PopupStyle t, string heading, string message, ExitCallback onExit = null)
        {
            // If this happens, then there was a failure to reset properly each program loop
            if (_popupType != PopupStyle.None)
            {
                Log2.Error("Popup already set.");
                return;
            }

            if (t == PopupStyle.None)
            {
                Log2.ReportIncorrectParameters(null);
                return;
            }

            if (StringExtensions.IsNullOrEmpty(heading) && StringExtensions.IsNullOrEmpty(message))
            {
                Log2.ReportIncorrectParameters(null);
                return;
            }

            // The warning does not stop the new callback from replacing the one already stored.
            if (onExit != null && _popupExit != null)
            {
                Log2.Error("Warning: After Exit callback already set.");
            }

            _popupType = t;
            _popupHeading = heading;
            _popupMessage = message;
            _popupExit = onExit;

            // QuitGame is passed null, so it also stores null as the later-exit callback.
            if (Ignore)
            {
                PopupDoIt();
            }
            else
            {
                QuitGame(a, 0, null);
            }
        }
        /// <summary>
        /// Same checks and storage as ShowPopupForGame, but the alert is always shown straight
        /// away, whatever the state of Ignore.
        /// </summary>
        public static void ShowPopup(PopupStyle t, string heading, string message, ExitCallback onExit = null)
        {
            // If this happens, then there was a failure to reset properly each program loop
            if (_popupType != PopupStyle.None)
            {
                Log2.Error("Popup already set.");
                return;
            }

            if (t == PopupStyle.None)
            {
                Log2.ReportIncorrectParameters(null);
                return;
            }

            if (StringExtensions.IsNullOrEmpty(heading) && StringExtensions.IsNullOrEmpty(message))
            {
                Log2.ReportIncorrectParameters(null);
                return;
            }

            if (onExit != null && _popupExit != null)
            {
                Log2.Error("Warning: After Exit callback already set.");
            }

            _popupType = t;
            _popupHeading = heading;
            _popupMessage = message;
            _popupExit = onExit;

            // Show it now
            PopupDoIt();
        }

        // private
        static void PopupDoIt()
        {
            // Nothing is shown when no popup is pending.
            if (_popupType == PopupStyle.None)
            {
                return;
            }

            // The native alert runs modally, so this call blocks until the user dismisses it.
            ShowAlert(_popupType, _popupHeading, _popupMessage);

            // Copy before resetting values
            ExitCallback oef = _popupExit;

            // Reset values
            _popupType = PopupStyle.None;
            _popupHeading = null;
            _popupMessage = null;
            // Clearing the fields before the callback runs lets the callback request a new popup
            // without hitting the "Popup already set" check.
            _popupExit = null;

            // Callback
            if (oef == null)
            {
                return;
            }

            oef();
        }

        public static void ShowAlert(PopupStyle t, string heading, string message)
        {
            ShowNativeAlert(t, heading, message);
        }
        /// <summary>
        /// After shutdown (Ignore set) the callback runs immediately and no exit happens; a null
        /// game is only checked outside that path. During the loop, the callback is stored for
        /// FinishShutdown, returnVal goes to AppGame.OptionalIndex and Exit is requested.
        /// </summary>
        public static void QuitGame(AppGame a, int returnVal = 0, ExitCallback onLaterExit = null)
        {
            // Being ignored?
            if (Ignore == true)
            {
                if (onLaterExit != null)
                {
                    onLaterExit();
                }

                return;
            }

            if (a == null)
            {
                Log2.ReportIncorrectParameters(null);
                return;
            }

            // If this happens, then there was a failure to reset properly each program loop
            if (onLaterExit != null && _onLaterExit != null)
            {
                Log2.Error("Warning: After Exit callback already set.");
            }

            // Overwrites any earlier stored callback, even after the warning above.
            _onLaterExit = onLaterExit;

            AppGame.OptionalIndex = returnVal;

            a.Exit();
        }
        /// <summary>
        /// True while a popup, a popup callback or a later-exit callback is still stored.
        /// </summary>
        public static bool HasPendingPopup()
        {
            // Something pending
            if (_popupType != PopupStyle.None)
            {
                return true;
            }
            if (_popupExit != null)
            {
                return true;
            }
            if (_onLaterExit != null)
            {
                return true;
            }

            // No
            return false;
        }
        /// <summary>
        /// Run after the game loop has ended. Ignore is set first, so a callback that calls
        /// ShowPopupForGame or QuitGame acts immediately instead of trying to exit a game that has
        /// already stopped.
        /// </summary>
        public static void FinishShutdown()
        {
            Ignore = true;

            // Only have to do anything, if there were pending orders
            if (HasPendingPopup() == false)
            {
                return;
            }

            PopupDoIt();

            // Each callback is copied and its field cleared before the call, so it runs at most
            // once even if it re-enters these methods.
            if (_popupExit != null)
            {
                ExitCallback oef1 = _popupExit;
                _popupExit = null;
                oef1();
            }
            if (_onLaterExit != null)
            {
                ExitCallback oef2 = _onLaterExit;
                _onLaterExit = null;
                oef2();
            }
        }
        /// <summary>
        /// The out value falls back to 0, 0, 1024, 768 when there is no game or TryGetScreenArea
        /// fails; that path reports not implemented and returns false.
        /// </summary>
        public static bool TryGetDisplayBounds(AppGame a, out IDimension dim, bool warnFallback)
        {
            dim = new IDimension(0, 0, 1024, 768);

            IDimension d;
            if (a != null && a.TryGetScreenArea(out d))
            {
                dim = d;
                return true;
            }

            Log2.ReportNotImplemented(null);

            return false;
        }
        /// <summary>
        /// Waits the given number of seconds
        /// </summary>
        public static void BusyWait(double seconds)
        {
            // Sleeps in 10 ms slices rather than spinning, but it still blocks the calling thread
            // for at least the given time. Zero or negative values return at once.
            if (seconds <= 0)
            {
                return;
            }

            // The deadline uses local DateTime.Now, so the wait is resolved to about one sleep
            // slice.
            DateTime timeout = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < timeout)
            {
                System.Threading.Thread.Sleep(10);
            }
        }
        /// <summary>
        /// A negative count is formatted as its positive value with a leading minus.
        /// </summary>
        public static string FormatByteSize (long bytes, int significants = 1)
        {
            if (bytes < 0)
            {
                return "-" + FormatByteSize(-bytes);
            }

            int position = 0;
            decimal v = bytes;
            // Divides by 1024 while the value, rounded to the requested decimals, is still 1000 or
            // more, so the printed number stays below 1000. Example: 1536000 bytes becomes 1500,
            // then 1.4648, which prints as "1.5 MB". Decimal keeps the division exact enough for
            // this test.
            while (Math.Round(v, significants) >= 1000)
            {
                v /= 1024;
                position++;
            }

            // Builds a format such as "{0:n1}"; the n format uses culture-specific digit grouping.
            return string.Format("{0:n" + significants + "} {1}", v, prefix[position]);
        }

        /// <summary>
        /// The three Try* acceleration wrappers share one gate: when
        /// PlatformDetector.SupportsFullscreen() is false they report not supported and return
        /// false without touching the settings.
        /// </summary>
        public static bool TryReadAcceleration(ref AccelerationSettings speed)
        {
            if (!PlatformDetector.SupportsFullscreen())
            {
                Log2.ReportNotSupported(null);
                return false;
            }

            return ReadAccelerationSettings(ref speed);
        }
        public static bool TryStepAcceleration(ref AccelerationSettings speed, int steps)
        {
            if (!PlatformDetector.SupportsFullscreen())
            {
                Log2.ReportNotSupported(null);
                return false;
            }

            return SnapAccelerationSteps(ref speed, steps);
        }
        public static bool TrySetAcceleration(in AccelerationSettings cursorSpeed)
        {
            if (!PlatformDetector.SupportsFullscreen())
            {
                Log2.ReportNotSupported(null);
                return false;
            }

            return WriteAccelerationSettings(cursorSpeed);
        }

        /// <summary>
        /// Both reveal methods forward to RevealInFinder; the second simply drops the result.
        /// </summary>
        public static bool RevealPath(string p)
        {
            return RevealInFinder(p);
        }
        public static void RevealPathIgnoringResult(string p)
        {
            RevealInFinder(p);
        }

        /// <summary>
        /// Any failure is logged and swallowed, so the popup and shutdown paths continue even if no
        /// alert could be shown.
        /// </summary>
        internal static void ShowNativeAlert(PopupStyle t, string heading, string message)
        {
            try
            {
                // A null heading becomes an empty string before it is used as MessageText; the
                // message goes into InformativeText.
                if (heading == null)
                {
                    heading = "";
                }

                NSAlert alert = new NSAlert() { InformativeText = message, MessageText = heading };

                // Critical and Warning map to the matching NSAlertStyle; every other value, Info
                // included, shows as informational.
                if (t == PopupStyle.Critical)
                {
                    alert.AlertStyle = NSAlertStyle.Critical;
                }
                else if (t == PopupStyle.Warning)
                {
                    alert.AlertStyle = NSAlertStyle.Warning;
                }
                else
                {
                    alert.AlertStyle = NSAlertStyle.Informational;
                }

                // The application is brought to the front first so that the modal alert is not
                // hidden behind other windows.
                NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
                alert.RunModal();
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
            }
        }

        /// <summary>
        /// Returns false only when no handle can be opened or an exception is thrown. A failed read
        /// for either key is logged, and the method still returns true after closing the handle.
        /// </summary>
        public static bool ReadAccelerationSettings(ref AccelerationSettings speed)
        {
            try
            {
                int result;
                uint handle = NXOpenEventStatus();
                if (handle == 0)
                {
                    Log2.Error("NXOpenEventStatus() failed.");
                    return false;
                }

                // Trackpad then mouse, each through its own short-lived NSString whose Handle is
                // passed to the native call.
                NSString trackpadKey = new NSString(HID_TRACKPAD_ACCLERATION_TYPE);
                result = IOHIDGetAccelerationWithKey(handle, trackpadKey.Handle, ref speed.TrackpadAcceleration);
                trackpadKey.Dispose();
                if (result != 0)
                {
                    Log2.Error("IOHIDGetAccelerationWithKey(trackpad) failed: " + result.ToString());
                }

                NSString mouseKey = new NSString(HID_MOUSE_ACCLERATION_TYPE);
                result = IOHIDGetAccelerationWithKey(handle, mouseKey.Handle, ref speed.MouseAcceleration);
                mouseKey.Dispose();
                if (result != 0)
                {
                    Log2.Error("IOHIDGetAccelerationWithKey(mouse) failed: " + result.ToString());
                }

                // The handle is closed only on this path, after both keys.
                NXCloseEventStatus(handle);
                return true;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return false;
            }
        }

        /// <summary>
        /// Moves both values along an 11-step table without touching the system; TrySetAcceleration
        /// applies the result. Example: a current value of 0.6 is not in the table, so the nearest
        /// entry, 0.6875 at index 4, is chosen; steps +2 gives index 6, which is 1.0. Always
        /// returns true.
        /// </summary>
        public static bool SnapAccelerationSteps(ref AccelerationSettings speed, int steps)
        {
            double[] speeds = new double[] { 0.0, 0.125, 0.3125, 0.5, 0.6875, 0.875, 1.0, 1.5, 2.0, 2.5, 3.0 };

            for (int count = 0; count < 2; count++)
            {
                // A ref local lets the same loop body rewrite the mouse field on the first pass
                // and the trackpad field on the second.
                ref double current = ref (count == 0 ? ref speed.MouseAcceleration : ref speed.TrackpadAcceleration);

                int position = -1;
                // An exact floating-point match is needed; the table's entries are all distinct.
                for (int i = 0; i < 11; i++)
                {
                    if (current == speeds[i])
                    {
                        position = i;
                    }
                }

                // For a value not in the table, the closest entry is found. The strict less-than
                // keeps the lower index on a tie.
                if (position < 0)
                {
                    Log2.Error("speed[" + count.ToString() + "] = " + current.ToString() + " is not standard");
                    position = 0;
                    for (int j = 0; j < 11; j++)
                    {
                        if (Math.Abs(current - speeds[j]) < Math.Abs(current - speeds[position]))
                        {
                            position = j;
                        }
                    }
                }

                // The result is clamped to index 0..10, so stepping past either end stays on the
                // first or last speed.
                position += steps;
                if (position < 0)
                {
                    position = 0;
                }
                if (position >= 11)
                {
                    position = 10;
                }

                current = speeds[position];
            }

            return true;
        }

        /// <summary>
        /// Mirrors ReadAccelerationSettings: a failure for either key is logged without stopping,
        /// and true is returned once the handle is closed.
        /// </summary>
        public static bool WriteAccelerationSettings(AccelerationSettings speed)
        {
            try
            {
                uint handle = NXOpenEventStatus();
                if (handle == 0)
                {
                    Log2.Error("NXOpenEventStatus() failed.");
                    return false;
                }

                NSString trackpadKey = new NSString(HID_TRACKPAD_ACCLERATION_TYPE);
                if (IOHIDSetAccelerationWithKey(handle, trackpadKey.Handle, speed.TrackpadAcceleration) != 0)
                {
                    Log2.Error("IOHIDSetAccelerationWithKey(trackpad) failed.");
                }
                trackpadKey.Dispose();

                NSString mouseKey = new NSString(HID_MOUSE_ACCLERATION_TYPE);
                if (IOHIDSetAccelerationWithKey(handle, mouseKey.Handle, speed.MouseAcceleration) != 0)
                {
                    Log2.Error("IOHIDSetAccelerationWithKey(mouse) failed.");
                }
                mouseKey.Dispose();

                NXCloseEventStatus(handle);
                return true;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return false;
            }
        }

        /// <summary>
        /// Returns false when the path is neither an existing file nor an existing directory.
        /// </summary>
        public static bool RevealInFinder(string path)
        {
            // Does not exist
            if (!DataFile.FileExists(path, false) && !DataFile.DirectoryExists(path, false))
            {
                Log2.Error("File or directory does not exist:" + path);
                return false;
            }

            try
            {
                // System.Uri turns the path into a file URL. A relative path makes the Uri
                // constructor throw, and that ends in the catch below with false.
                NSUrl u = new NSUrl ((new Uri(path).AbsoluteUri));

                NSWorkspace.SharedWorkspace.ActivateFileViewer(new NSUrl[] { u });

                return true;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return false;
            }
        }

        /// <summary>
        /// Returns 0 when the AppKit call throws.
        /// </summary>
        public static int MaxRecentDocumentCount ()
        {
            try
            {
                return (int)(NSDocumentController.SharedDocumentController.MaximumRecentDocumentCount);
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return 0;
            }
        }
        public static void EnsureRecentDocsLoaded ()
        {
            // Already done once..
            if (RecentSet == true) return;

            // The flag is set before the read, so a failing read is not retried on a later call.
            RecentSet = true;

            GetRecentDocumentPaths(true);
        }
        /// <summary>
        /// Reads the shared controller's RecentDocumentUrls. When clear is true, nothing is
        /// converted and null is returned; the list itself is not changed here.
        /// </summary>
        public static string[] GetRecentDocumentPaths (bool clear = false)
        {
            try
            {
                NSUrl[] n = NSDocumentController.SharedDocumentController.RecentDocumentUrls;

                // EnsureRecentDocsLoaded uses this path only to trigger the read.
                if (clear)
                {
                    return null;
                }

                if (n == null || n.Length == 0)
                {
                    // None now
                    return null;
                }

                string[] info = new string[n.Length];
                for (int t = 0; t < n.Length; t++)
                {
                    // A null URL entry becomes a null string in the returned array.
                    info[t] = n[t]?.Path;
                }

                return info;

            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return null;
            }
        }

        /// <summary>
        /// Null or empty input is returned unchanged. Otherwise the path is standardized (tilde
        /// expansion, "." and ".." removed) and its symlinks resolved, so that IsInRecentDocuments
        /// and AddRecentDocument compare and register the same form of a path.
        /// </summary>
        public static string ResolvePath (string p)
        {
            if (!StringExtensions.IsNotNullOrEmpty(p))
            {
                return p;
            }

            try
            {
                NSString s = new NSString(p);

                // On an empty result or an exception, the original string is returned rather than
                // null.
                NSString a = s.StandarizePath().ResolveSymlinksInPath();
                s.Dispose();

                string x = a.ToString();

                if (!StringExtensions.IsNotNullOrEmpty(x))
                {
                    Log2.Error("Could not get resolved path.");
                    return p;
                }

                return x;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return p;
            }
        }

        /// <summary>
        /// A caller can pass an existing list to avoid reading the recent list again. The resolved
        /// form of ps is compared with each entry as an exact string.
        /// </summary>
        public static bool IsInRecentDocuments(string ps, string[] existing = null, bool warnOnDoesNotExist = false)
        {
            if (existing == null)
            {
                existing = GetRecentDocumentPaths(false);
            }

            if (existing == null)
            {
                Log2.Warn("Could not get recent documents.");
                return false;
            }

            // Only the argument is resolved; entries taken from the list are compared as returned.
            string path = ResolvePath(ps);

            foreach (string n1 in existing)
            {
                if (StringExtensions.EqualsNullSafe(n1, path))
                {
                    return true;
                }
            }

            if (warnOnDoesNotExist)
            {
                Log2.Error("Entry not in recent documents list: " + ps + " (" + path + ")");
            }

            return false;
        }
        /// <summary>
        /// Registers the resolved path, then reads the list back; false means the controller did
        /// not keep the entry.
        /// </summary>
        public static bool AddRecentDocument(string ps)
        {
            try
            {
                NSUrl url = NSUrl.FromFilename(ResolvePath(ps));
                NSDocumentController.SharedDocumentController.NoteNewRecentDocumentURL(url);
                if (!IsInRecentDocuments(ps, null, false))
                {
                    Log2.Error("File is still not in recent documents: " + ps);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                return false;
            }
        }

        /// <summary>
        /// Checks first, adds only when the path is absent, then checks again; the result is true
        /// only if the path ends up in the list.
        /// </summary>
        public static bool EnsureInRecentDocuments (string ps, string[] existing = null, bool err = false)
        {
            if (IsInRecentDocuments(ps, null, false))
            {
                return true;
            }
            if (AddRecentDocument(ps) == false)
            {
                return false;
            }
            if (!IsInRecentDocuments(ps, null, false))
            {
                Log2.Error("File is still not in recent documents:" + ps);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The folder must exist (err chooses whether this is logged as an error or a warning), a
        /// missing recent-list entry only warns, and the folder is then opened for listing and
        /// closed straight away. True therefore means only that the folder could be opened.
        /// </summary>
        public static bool OpenFolder (string p, string[] existing = null, bool err = false)
        {
            if (existing == null)
            {
                existing = GetRecentDocumentPaths(false);
            }

            if (existing == null) Log2.Warn("No recent documents.");

            if (DataFile.DirectoryExists(p, false) == false)
            {
                if (err == true)
                {
                    Log2.Error("Folder does not exist: " + p);
                }
                else
                {
                    Log2.Warn("Folder does not exist: " + p);
                }

                return false;
            }

            // Check that its in the recent list
            if (IsInRecentDocuments(p, null, false) == false)
            {
                Log2.Warn("Folder is not in recent documents.");
            }


            // The lister exists only for this probe; it is closed before returning.
            DirectoryLister fe = new DirectoryLister();
            if (fe.OpenDir2(p, null, true) == false)
            {
                if (err == true)
                {
                    Log2.Error("Cannot open folder: " + p);
                }

                return false;
            }
            fe.CloseDir();

            return true;
        }

        /// <summary>
        /// Same checks as OpenFolder, with the probe being a text-read open through DataFile that
        /// is closed at once.
        /// </summary>
        public static bool OpenFile(string p, string[] existing = null, bool err = false)
        {
            if (existing == null)
            {
                existing = GetRecentDocumentPaths(false);
            }

            if (existing == null) Log2.Warn("No recent documents.");


            // error
            if (DataFile.FileExists(p, false) == false)
            {
                if (err == true)
                {
                    Log2.Error("File does not exist: " + p);
                }
                else
                {
                    Log2.Warn("File does not exist: " + p);
                }

                return false;
            }

            // warn
            if (IsInRecentDocuments(p, null, false) == false)
            {
                Log2.Warn("File is not in recent documents.");
            }


            // A file that exists but cannot be opened for reading gives false, logged only when
            // err is set.
            DataFile fe = new DataFile();
            if (fe.OpenForTextRead(p, true) == false)
            {
                if (err == true)
                {
                    Log2.Error("Cannot open file: " + p);
                }

                return false;
            }
            fe.Close();

            return true;
        }

        #region Native Dialogs
        // Returns null on failure or Cancel, use canceledOut to determine exactly
        public static string PickFolder (AppGame a, out bool canceledOut, string path = null, string name = null)
        {
            return ShowOpenPanel(a, true, out canceledOut, path, name, null, false);
        }

        // Returns null on failure or Cancel, use canceledOut to determine exactly
        public static string PickFile (AppGame a, out bool canceledOut, string path = null, string name = null)
        {
            return ShowOpenPanel(a, false, out canceledOut, path, name, null, false);
        }

        // Folder choice without the option to create new folders
        public static string PickExistingFolder (AppGame a, out bool canceledOut, string path = null, string name = null)
        {
            return ShowOpenPanel(a, true, out canceledOut, path, name, null, true);
        }

        // Only files of the allowed types can be chosen, no new folders can be created
        public static string PickFileOfTypes (AppGame a, out bool canceledOut, string path = null, string name = null, string[] allowedFileTypes = null)
        {
            return ShowOpenPanel(a, false, out canceledOut, path, name, allowedFileTypes, true);
        }

        /// <summary>
        /// The out flag f becomes true only when the panel closes with a response other than 1.
        /// Every other failure returns null with f left false, which is how the Pick* callers tell
        /// Cancel from an error.
        /// </summary>
        private static string ShowOpenPanel(AppGame a, bool isFolder, out bool f, string path, string name, string[] allowedFileTypes, bool forceOption)
        {
            f = false;


            NSOpenPanel s = NSOpenPanel.OpenPanel;
            if (s == null)
            {
                Log2.Error("No OpenPanel");
                return null;
            }

            // path is used as the start folder only when it names an existing directory.
            if (StringExtensions.IsNotNullOrEmpty(path) && DataFile.DirectoryExists(path, true))
            {
                s.Directory = path;
            }

            // Folder - file
            if (isFolder)
            {
                s.CanChooseFiles = false;
                s.CanChooseDirectories = true;
            }
            else
            {
                s.CanChooseFiles = true;
                s.CanChooseDirectories = false;
            }

            // A type filter applies only to file selection with forceOption set; in any other
            // case, types passed in are reported as incorrect parameters and ignored. forceOption
            // also turns off the button for creating folders.
            if (forceOption && !isFolder && allowedFileTypes != null)
            {
                s.AllowedFileTypes = allowedFileTypes;
            }
            else if (allowedFileTypes != null)
            {
                Log2.ReportIncorrectParameters(null);
            }

            // common
            s.CanCreateDirectories = !forceOption;
            s.ResolvesAliases = true;
            s.AllowsMultipleSelection = false;
            s.ReleasedWhenClosed = true;

            if (StringExtensions.IsNotNullOrEmpty(name))
            {
                s.Message = name;
            }

            // Ok button text
            if (isFolder)
            {
                s.Prompt = "Choose Folder";
            }
            else
            {
                s.Prompt = "Choose File";
            }

            // 1 = Ok
            // else Cancel or failure
            nint? result = null;
            bool wasFullScreen = false;
            // When the game's viewport does not need a refresh, ToggleFullScreen runs and a draw
            // pass is made before the modal opens. The toggle is undone afterwards on both the
            // success and the exception paths.
            if (a != null && !a.ViewportManager.needsRefresh)
            {
                wasFullScreen = true;
                a.ToggleFullScreen();
                a.RunDrawPasses();
            }

            try
            {
                result = s.RunModal();
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
                if (wasFullScreen)
                {
                    a.ToggleFullScreen();
                }
                return null;
            }

            if (wasFullScreen)
            {
                a.ToggleFullScreen();
            }
            // Fixed-step timing is reset after the modal wait, whether or not a game was passed.
            a?.ResetFixedStep();

            // RunModal returns 1 for the OK button; anything else counts as cancel.
            if (!result.HasValue || result.Value != 1)
            {
                f = true;
                return null;
            }

            if (s.Urls == null || s.Urls.Length < 1)
            {
                Log2.Error("No urls.");
                return null;
            }

            NSUrl url = s.Urls[0];
            if (url == null || StringExtensions.IsNullOrEmpty(url.Path))
            {
                Log2.Error("No url.");
                return null;
            }

            // Data from file pickup dialog is a recent file, remember for security reasons
            try
            {
                if (!IsInRecentDocuments(url.Path, null, false))
                {
                    NSDocumentController.SharedDocumentController.NoteNewRecentDocumentURL(url);
                }
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);
            }

            // The returned path is resolved the same way as paths compared against the recent
            // list.
            return ResolvePath(url.Path);
        }
        #endregion

        /// <summary>
        /// Holds Value, normally in 0..1, and updates it once per Advance call from Speed times the
        /// game's FixedStepSeconds according to Mode. Mode and Speed are public, and changing them
        /// keeps the current Value and phase.
        /// </summary>
        public class Animator
        {
            /// <summary>
            /// Starts at Value 0, phase 0 and a rising direction.
            /// </summary>
            public Animator (AppGame _game, AnimatorMode _mode, float _speed)
            {
                game = _game;

                Mode = _mode;

                Speed = _speed;
                phase = 0.0f;


                Value = 0.0f;

                direction = 1;
            }

            readonly AppGame game;

            public AnimatorMode Mode;
            public float Speed;
            public float phase;
            public sbyte direction;


            public float Value;

            // done = a cycle or the ramp was completed
            public float Advance (out bool done)
            {
                // done is recomputed on every call and says whether this step finished a ramp, a
                // loop or a bounce.
                done = false;

                switch (Mode)
                {
                    // Normal FORWARD progress
                    case AnimatorMode.Ramp:

                        // Linear rise. Example: Speed 0.5 with FixedStepSeconds of 1/60 reaches 1
                        // after 120 calls, that is 2 seconds. Done then stays true on every later
                        // call.
                        Value += Speed * game.FixedStepSeconds;

                        if (Value >= 1.0f)
                        {
                            Value = 1.0f;
                            done = true;
                        }

                        break;

                    // FORWARD but increment changes
                    case AnimatorMode.SmoothRamp:

                        // The phase advances by twice the step through HalfSineWave, so the rise
                        // takes 3.1415927 / (2 × Speed) seconds; with Speed 0.5 that is about 3.14
                        // s.
                        if (Value < 1.0f)
                        {
                            bool wrapped;

                            Value = HalfSineWave(ref phase, Speed * game.FixedStepSeconds, out wrapped);

                            if (wrapped)
                            {
                                Value = 1.0f;
                            }
                        }

                        if (Value >= 1.0f)
                        {
                            Value = 1.0f;
                            done = true;
                        }

                        break;

                    // Repeating progress
                    case AnimatorMode.Loop:

                        // Subtracting 1 instead of resetting to 0 keeps the overshoot, so the loop
                        // speed does not drift.
                        Value += Speed * game.FixedStepSeconds;

                        if (Value >= 1)
                        {
                            Value -= 1.0f;
                            done = true;
                        }


                        break;

                    // Repeating but increment changes
                    case AnimatorMode.SmoothLoop:

                        // Rises smoothly to 1, then falls back to near 0 when HalfSineWave wraps,
                        // which also sets done.
                        Value = HalfSineWave(ref phase, Speed * game.FixedStepSeconds, out done);

                        break;

                    // PingPong
                    case AnimatorMode.PingPong:

                        // The value is not clamped at the ends, so it can go past 0 or 1 by up to
                        // one step before the direction turns.
                        Value += Speed * direction * game.FixedStepSeconds;

                        if ((direction > 0 && Value >= 1.0f) || (direction < 0 && Value <= 0.0f))
                        {
                            // Bounce!
                            direction = (sbyte)-direction;

                            done = true;
                        }

                        break;
                    case AnimatorMode.SmoothPingPong:

                        // Goes 0 → 1 → 0 smoothly, and done is set once per full period when the
                        // phase wraps.
                        Value = InvertedSineWave(ref phase, Speed * game.FixedStepSeconds, out done);

                        break;

                    case AnimatorMode.Hold:

                        // nop
                        break;


                    default:

                        Log2.Error("Unknown type:  [" + Mode.ToString() + " ]");

                        break;
                }
                return Value;
            }



            public enum AnimatorMode
            {
                Linear = 0,
                Hold = 1,
                Ramp = 2,
                SmoothRamp = 3,
                Loop = 4,
                SmoothLoop = 5,
                PingPong = 6,
                SmoothPingPong = 7,
            }
        }

        /// <summary>
        /// A rise-hold-fall envelope driven by Update once per frame, with Level moving between
        /// MinLevel and MaxLevel. Delays are measured in the game's GameTime, and level changes use
        /// FixedStepSeconds.
        /// </summary>
        public class Tweener
        {
            readonly AppGame game;

            public float Scale;
            public float StartLevel;
            public float MinLevel;
            public float MaxLevel;
            public float RiseRate;
            public float FallRate;
            public double StartDelay;
            public double PeakHoldTime;
            public double EndDelay;
            public sbyte Phase;
            public double PhaseDeadline;
            public bool Loop;
            public bool HasReturnPhase;
            public float Level;


            public Tweener(AppGame a)
            {
                game = a;

                this.Reset(true);
            }

            /// <summary>
            /// Restores the default shape: levels 0..1, rates 1 per second, no delays, looping with
            /// a fall phase. Scale 0 means a time factor of 1 in Update. With restart false, the
            /// phase and Level are left as they were.
            /// </summary>
            public void Reset(bool restart = true)
            {
                Scale = 0;
                MinLevel = 0;
                MaxLevel = 1;
                RiseRate = 1;
                FallRate = 1;

                // Times
                StartDelay = 0;
                EndDelay = 0;
                PeakHoldTime = 0;

                Loop = true;
                HasReturnPhase = true;

                if (restart) this.RestartPhase();
            }
            /// <summary>
            /// Preset: rising and falling over 1 second each with a 3-second hold when MinLevel is
            /// 0 and MaxLevel is 1. The other Play* presets change only the rates (0.5 doubles each
            /// ramp to 2 s) and the hold (5 s).
            /// </summary>
            public void PlayShort(bool loop = true)
            {
                this.Reset(false);
                Loop = loop;
                RiseRate = 1.0f;
                FallRate = 1.0f;
                PeakHoldTime = 3.0;
                this.RestartPhase();
            }
            public void PlayLong(bool loop = true)
            {
                this.Reset(false);
                Loop = loop;
                RiseRate = 1.0f;
                FallRate = 1.0f;
                PeakHoldTime = 5.0;
                this.RestartPhase();
            }
            public void PlayShortHalf(bool loop = true)
            {
                this.Reset(false);
                Loop = loop;
                RiseRate = 0.5f;
                FallRate = 0.5f;
                PeakHoldTime = 3.0;
                this.RestartPhase();
            }
            public void PlayLongHalf(bool loop = true)
            {
                this.Reset(false);
                Loop = loop;
                RiseRate = 0.5f;
                FallRate = 0.5f;
                PeakHoldTime = 5.0;
                this.RestartPhase();
            }
            public void PlayCustom(double peakHoldTime, float rate, bool loop = true)
            {
                this.Reset(false);
                Loop = loop;
                RiseRate = rate;
                FallRate = rate;
                PeakHoldTime = peakHoldTime;
                this.RestartPhase();
            }

            /// <summary>
            /// Returns to phase 0 and puts both Level and StartLevel at MinLevel.
            /// </summary>
            public void RestartPhase()
            {
                Phase = 0;
                PhaseDeadline = 0;
                Level = MinLevel;
                StartLevel = MinLevel;
            }
            /// <summary>
            /// Advances at most one phase per call, so phases 0 and 1 each take a call of their
            /// own. Phases: 0 set the start level, 1 schedule the start delay, 2 wait, 3 rise, 4
            /// hold, 5 fall, 6 end delay, 7 finished. Returns true when phase 6 completes a cycle,
            /// and on every call once in phase 7.
            /// </summary>
            public bool Update()
            {
                // Scale multiplies the rates and divides the delays. Example: Scale 2 turns a 1 s
                // StartDelay into 0.5 s and doubles the rise speed. A value of zero or below is
                // treated as 1.
                float timeScalar = Scale;
                if (timeScalar <= 0.0f)
                {
                    timeScalar = 1.0f;
                }

                switch (Phase)
                {
                    case 0:
                        Level = StartLevel;
                        PhaseDeadline = game.GameTime;
                        Phase++;
                        break;
                    case 1:
                        // A looping tweener comes back here and not to phase 0, so Level is not
                        // reset to StartLevel between cycles.
                        PhaseDeadline = game.GameTime + StartDelay / timeScalar;
                        Phase++;
                        break;

                    case 2:
                        // Wait for a while..
                        if (game.GameTime > PhaseDeadline)
                        {
                            Phase++;
                        }
                        break;
                    case 3:
                        Level += RiseRate * timeScalar * game.FixedStepSeconds;

                        if (Level >= MaxLevel)
                        {
                            Level = MaxLevel;
                            PhaseDeadline = game.GameTime + PeakHoldTime / timeScalar;
                            Phase++;
                        }
                        break;
                    // Without a return phase this jumps straight to 6. Phase 6 then tests the
                    // deadline set by phase 4, which has already passed, so EndDelay is not waited
                    // on that path.
                    case 4:
                        if (game.GameTime > PhaseDeadline)
                        {
                            if (HasReturnPhase)
                            {
                                Phase++;
                            }
                            else
                            {
                                Phase += 2;
                            }
                        }
                        break;
                    case 5:
                        Level -= FallRate * timeScalar * game.FixedStepSeconds;

                        if (Level <= MinLevel)
                        {
                            Level = MinLevel;
                            PhaseDeadline = game.GameTime + EndDelay / timeScalar;
                            Phase++;
                        }
                        break;
                    case 6:

                        // Deadline checks use strict greater-than against GameTime.
                        if (game.GameTime > PhaseDeadline)
                        {
                            if (Loop)
                            {
                                Phase = 1;
                            }
                            else
                            {
                                Phase++;
                            }

                            return true;
                        }

                        break;

                    // Terminal state for a non-looping run; it stays here until RestartPhase or a
                    // Play* call.
                    case 7:
                        return true;
                }

                return false;
            }
            /// <summary>
            /// A looping tweener never reaches phase 7, so asking it for completion is reported as
            /// an internal error and answered false.
            /// </summary>
            public bool IsDone ()
            {
                if (Loop)
                {
                    Log2.ReportInternalError(null);
                    return false;
                }
                else if (Phase >= 7)
                {
                    return true;
                }

                return false;
            }


            public override string ToString()
            {
                return "[" + Phase.ToString() + "] " + Level.ToString();
            }
        }

        /// <summary>
        /// Turns CurrentAngle toward randomly chosen targets at random speeds, pausing for a random
        /// wait between turns. Timing uses the game's GameTime, and motion uses FixedStepSeconds.
        /// </summary>
        public class AngleDriver
        {
            AppGame game;

            public double MinWait;
            public double MaxWait;
            public float MinAngle;
            public float MaxAngle;
            public bool AllowReverse;
            public bool UseRelativeAngle;
            public float Angle;
            public float MinSpeed;
            public float MaxSpeed;
            public float CurrentAngle;
            public bool IsMoving;
            public double NextTurnTime;
            public float TurnSpeed;
            public float TargetAngle;

            /// <summary>
            /// The two checks only log; construction continues with the given values. CurrentAngle
            /// starts at a random value in the angle range only when randomStart is set, and at 0
            /// otherwise.
            /// </summary>
            public AngleDriver(AppGame accessor, double minWait = 0, double maxWait = 0, float minAngle = 0f, float maxAngle = 0f, bool allowReverse = false, bool useRelativeAngle = false, float angle = 0f, float minSpeed = 0f, float maxSpeed = 0f, bool randomStart = false)
            {
                game = accessor;

                if (useRelativeAngle && allowReverse)
                {
                    Log2.Error("Sign and angle specified");
                }
                if (!useRelativeAngle && angle == 0f)
                {
                    Log2.ReportIncorrectParameters(null);
                }

                MinWait = minWait;
                MaxWait = maxWait;
                MinAngle = minAngle;
                MaxAngle = maxAngle;
                AllowReverse = allowReverse;
                UseRelativeAngle = useRelativeAngle;
                Angle = angle;
                MinSpeed = minSpeed;
                MaxSpeed = maxSpeed;

                if (randomStart)
                {
                    CurrentAngle = RandomRangeFloat(minAngle, maxAngle, allowReverse);
                }

                NextTurnTime = 0;
                IsMoving = false;
            }
            /// <summary>
            /// Returns the current angle after one step of the idle → scheduled → moving cycle.
            /// NextTurnTime of 0 means that no turn is scheduled.
            /// </summary>
            public float Update()
            {
                if (IsMoving)
                {
                    if (CurrentAngle < TargetAngle)
                    {
                        // There is no snap at the end, so the angle can pass the target by up to
                        // one step, at which point motion stops.
                        CurrentAngle += TurnSpeed * game.FixedStepSeconds;

                        if (CurrentAngle >= TargetAngle)
                        {
                            IsMoving = false;
                        }
                    }
                    else if (CurrentAngle > TargetAngle)
                    {
                        CurrentAngle -= TurnSpeed * game.FixedStepSeconds;

                        if (CurrentAngle <= TargetAngle)
                        {
                            IsMoving = false;
                        }
                    }
                    else
                    {
                        IsMoving = false;
                    }
                }
                else if (NextTurnTime == 0)
                {
                    // Schedules the next turn between MinWait and MaxWait seconds after now.
                    // Example: waits of 1 to 3 at GameTime 10 give a turn between 11 and 13.
                    NextTurnTime = RandomRangeDouble(MinWait, MaxWait) + game.GameTime;
                }
                else if (game.GameTime >= NextTurnTime)
                {
                    // Clearing the time here means the next idle call after this turn schedules a
                    // fresh wait.
                    NextTurnTime = 0;

                    // In relative mode the target is the current angle plus a random offset in
                    // (−Angle, Angle).
                    if (UseRelativeAngle && Angle != 0f)
                    {
                        TargetAngle = CurrentAngle + RandomFloat(Angle, true);

                        // The offset target is wrapped by 1.5707964 into [0, 1.5707964), then
                        // clamped into [MinAngle, MaxAngle].
                        if (TargetAngle < 0f)
                        {
                            TargetAngle += 1.5707964f;
                        }
                        if (TargetAngle >= 1.5707964f)
                        {
                            TargetAngle -= 1.5707964f;
                        }
                        if (TargetAngle < MinAngle)
                        {
                            TargetAngle = MinAngle;
                        }
                        if (TargetAngle > MaxAngle)
                        {
                            TargetAngle = MaxAngle;
                        }
                    }
                    else
                    {
                        // Absolute mode picks a target in [MinAngle, MaxAngle), negated half the
                        // time when AllowReverse is set.
                        TargetAngle = RandomRangeFloat(MinAngle, MaxAngle, AllowReverse);
                    }

                    // In relative mode, when target and current differ by more than 3.1415927, the
                    // current angle is shifted by 1.5707964 toward the target before moving.
                    if (UseRelativeAngle)
                    {
                        if (TargetAngle - CurrentAngle > 3.1415927f)
                        {
                            CurrentAngle += 1.5707964f;
                        }
                        else if (CurrentAngle - TargetAngle > 3.1415927f)
                        {
                            CurrentAngle -= 1.5707964f;
                        }
                    }

                    // A new speed is drawn for every turn from [MinSpeed, MaxSpeed).
                    TurnSpeed = RandomRangeFloat(MinSpeed, MaxSpeed);

                    IsMoving = true;
                }

                return CurrentAngle;
            }
        }

        /// <summary>
        /// Scales SineOscillate's 0..1 output into the range [Offset, Offset + Scale] and exposes
        /// it with the cycle flag. Each Sample call advances the phase, so it is meant to run once
        /// per frame.
        /// </summary>
        public class SineWave
        {
            AppGame game;

            public float Speed;
            public float Offset;
            public float Scale;
            public float Phase;
            public float Value;
            public bool Wrapped;

            public SineWave(AppGame accessor, float speed = 1f, float offset = 0f, float scale = 1f, float phase = 0f)
            {
                game = accessor;
                Speed = speed;
                Offset = offset;
                Scale = scale;
                Phase = phase;
                Wrapped = false;
                Value = this.Sample();
            }
            /// <summary>
            /// The pulse preset moves between 0.7 and 1.0 at double speed; the other preset gives
            /// the plain 0..1 wave. Both constructors call Sample once, so the phase has already
            /// advanced by one step on return.
            /// </summary>
            public SineWave(AppGame accessor, bool pulse)
            {
                game = accessor;

                if (pulse)
                {
                    Speed = 2f;
                    Offset = 0.7f;
                    Scale = 0.3f;
                }
                else
                {
                    Speed = 1f;
                    Offset = 0f;
                    Scale = 1f;
                }

                Phase = 0f;
                Wrapped = false;
                Value = this.Sample();
            }
            /// <summary>
            /// Phase advances by FixedStepSeconds times Speed per call, and Wrapped is overwritten
            /// each time.
            /// </summary>
            public float Sample()
            {
                Value = SineOscillate(ref Phase, game.FixedStepSeconds * Speed, out Wrapped) * Scale + Offset;
                return Value;
            }
        }

        /// <summary>
        /// A rate limiter on game time: TryFire succeeds when the stored time has been reached and
        /// then blocks for interval seconds. Because nextTime starts at 0, the first call fires.
        /// Example: interval 0.5 firing at 3.2 next fires at 3.7 or later.
        /// </summary>
        public class Cooldown
        {
            AppGame game;
            double interval;
            double nextTime;

            public Cooldown(AppGame accessor, double interval)
            {
                game = accessor;
                this.interval = interval;
                nextTime = 0;
            }
            public bool TryFire()
            {
                if (game.GameTime >= nextTime)
                {
                    nextTime = game.GameTime + interval;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Detects newer write times for one file by polling on wall-clock time, at most once per
        /// interval. The first eligible check only records a baseline, so changes made before it
        /// are never reported.
        /// </summary>
        public class FileChangeMonitor
        {
            private string path;
            private bool logChanges;
            private int bannerLevel;
            private bool verbose;
            private double interval;
            private DateTime nextCheck;
            private DateTime? lastModified;

            public FileChangeMonitor(string path, double interval = 1.0, bool logChanges = false, int bannerLevel = 0, bool verbose = false)
            {
                this.path = path;
                this.interval = interval;
                this.logChanges = logChanges;
                this.bannerLevel = bannerLevel;
                this.verbose = verbose;
                nextCheck = DateTime.Now.AddSeconds(interval);
            }
            /// <summary>
            /// The banner is written once, on the first call, at bannerLevel − 1; bannerLevel is
            /// then set to 0.
            /// </summary>
            public bool HasChanged()
            {
                if (bannerLevel > 0)
                {
                    Log2.WriteBannerRaw(bannerLevel - 1, "Monitoring " + PathUtil.GetFileName(path) + " for changes...");
                    bannerLevel = 0;
                }

                // Calls made before the next check time return false without touching the file.
                if (DateTime.Now < nextCheck)
                {
                    return false;
                }

                nextCheck = DateTime.Now.AddSeconds(interval);

                // If the baseline read returns null, lastModified stays empty and the next check
                // tries the baseline again.
                if (!lastModified.HasValue)
                {
                    if (verbose)
                    {
                        Log2.DebugRaw("Setting modified time: " + PathUtil.GetFileName(path));
                    }

                    lastModified = DataFile.GetLastWriteTime(path);
                    return false;
                }

                DateTime? modified = DataFile.GetLastWriteTime(path);
                // When the write time cannot be read, the next check is pushed to at least 10
                // seconds away.
                if (!modified.HasValue)
                {
                    if (interval < 10.0)
                    {
                        nextCheck = DateTime.Now.AddSeconds(10.0);
                    }
                    if (verbose)
                    {
                        Log2.DebugRaw("Could not get modified time.");
                    }

                    return false;
                }

                // Only a write time strictly later than the stored one counts as a change, so an
                // unchanged or older timestamp returns false.
                if (modified <= lastModified)
                {
                    if (verbose)
                    {
                        Log2.DebugRaw("Not modified: " + PathUtil.GetFileName(path));
                    }

                    return false;
                }

                if (logChanges || verbose)
                {
                    Log2.DebugRaw(PathUtil.GetFileName(path) + " was modified.");
                }

                lastModified = modified;
                return true;
            }
            public string GetPath()
            {
                return path;
            }
            /// <summary>
            /// Clearing the baseline makes the next check re-baseline the new file instead of
            /// comparing it with the old one.
            /// </summary>
            public void SetPath(string path)
            {
                this.path = path;
                lastModified = null;
            }
        }

        /// <summary>
        /// Polls a FileChangeMonitor from a System.Timers.Timer and calls onChanged when a change
        /// is seen. Elapsed runs on a thread-pool thread, so the callback runs off the game thread.
        /// </summary>
        public class PeriodicFileWatch
        {
            private ChangedHandler onChanged;
            private FileChangeMonitor monitor;
            private double? delay;
            private System.Timers.Timer timer;

            public PeriodicFileWatch(string path, ChangedHandler onChanged, double interval = 1.0, double? delay = null, bool logChanges = false, int bannerLevel = 0, bool verbose = false)
            {
                this.onChanged = onChanged;
                this.delay = delay;
                monitor = new FileChangeMonitor(path, interval, logChanges, bannerLevel, verbose);
                // The timer period matches the monitor's interval, converted to milliseconds, and
                // the timer repeats until stopped.
                timer = new System.Timers.Timer(interval * 1000.0);
                timer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnElapsed);
                timer.Start();
            }
            private void OnElapsed(object sender, System.Timers.ElapsedEventArgs e)
            {
                if (monitor.HasChanged())
                {
                    if (delay.HasValue)
                    {
                        // The optional delay blocks this timer thread before the callback. If it
                        // outlasts the interval, Elapsed can start again on another thread while
                        // this one waits.
                        BusyWait(delay.Value);
                    }

                    onChanged?.Invoke();
                }
            }
            /// <summary>
            /// Stops and drops the timer; the finalizer calls this as well, and calling it a second
            /// time does nothing.
            /// </summary>
            public void Stop2()
            {
                timer?.Stop();
                timer = null;
            }
            ~PeriodicFileWatch()
            {
                this.Stop2();
            }

            public delegate void ChangedHandler();
        }

        public struct LabeledCount
        {
            public string Label;
            public ulong Count;
        }

        /// <summary>
        /// Filled by ReadAccelerationSettings through ref fields, stepped by SnapAccelerationSteps,
        /// and applied by WriteAccelerationSettings.
        /// </summary>
        public struct AccelerationSettings
        {
            [System.Reflection.Obfuscation]
            public double TrackpadAcceleration;

            [System.Reflection.Obfuscation]
            public double MouseAcceleration;
        }

        /// <summary>
        /// None marks "no popup pending" in the static popup state and is rejected as a request.
        /// ShowNativeAlert maps Warning and Critical to matching alert styles.
        /// </summary>
        public enum PopupStyle
        {
            None = 0,
            Info = 1,
            Warning = 2,
            Critical = 3,
        }

        public struct NamedFlag
        {
            public string Name;
            public bool Enabled;
            public ulong Token;
        }

        /// <summary>
        /// Signature for the popup and quit callbacks; the stored ones are cleared before they run,
        /// so each runs at most once.
        /// </summary>
        public delegate void ExitCallback();
    }
}
