/*
 * Holds camera settings as a target point plus offsets, and converts them to and from the LookFrom
 * and LookAt points used by the controller. From stores the target with its Y negated; Side,
 * Distance and Height are the offsets of the eye in X, Y and Z. CameraOptions keeps twelve such
 * settings and a current index, filled from the controller's presets when built.
 */
using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Hud;

namespace App.Friends {

    public partial class CameraController {
        /// <summary>
        /// Returning true tells ApplyCameraPreset that the handler has reset the settings itself.
        /// </summary>
        public delegate bool CameraOverrideHandler (CameraOptions camos, int num);

        [Obfuscation]
        public class CameraSetting {
            public Vector3 From = Vector3.Zero;

            public float Side,
                       Distance,
                       Height;
            public float FOV, Aspect;

            /// <summary>
            /// Inverse of UpdateLookFromAndAtVectors: feeding the results back through that method
            /// gives the same two points.
            /// </summary>
            public void UpdateFromLookFromAndLookAtVectors(Vector3 lookFrom, Vector3 lookAt) {
                Vector3Extensions.Set (ref From,
                         lookAt.X,
                        -lookAt.Y,
                         lookAt.Z);
                Side     =  From.X  -  lookFrom.X;
                Distance = -From.Y  -  lookFrom.Y;
                Height   =  lookFrom.Z -  From.Z;
            }
            public void UpdateLookFromAndAtVectors(ref Vector3 lookFrom, ref Vector3 lookAt) {
                Vector3Extensions.Set (ref lookFrom,
                          From.X - Side,
                         -From.Y - Distance,
                          From.Z + Height);
                Vector3Extensions.Set (ref lookAt,
                          From.X,
                         -From.Y,
                          From.Z);
            }

            public float GetAngle() {
                return MathUtil.Angle (Height, Distance);
            }
            /// <summary>
            /// Mirrors SetPitchAngle: the length is kept, sine goes to Distance and cosine to
            /// Height, and Distance is floored at 1E-05.
            /// </summary>
            public void SetAngle(float angle) {
                float f = MathUtil.Hypot (Height, Distance);
                Distance = (float) (f * Math.Sin (angle));
                Height   = (float) (f * Math.Cos (angle));
                if (Distance < 1E-05f) Distance = 1E-05f;
            }

            public float GetLength() {
                return MathUtil.Hypot (Height, Distance);
            }
            /// <summary>
            /// Same minimum of 20 as SetZoomDistance, but no upper cap, since a setting has no
            /// renderer to ask.
            /// </summary>
            public void SetLength(float length) {
                if (length < 20f)
                    length = 20f;
                float angle = GetAngle();
                Distance = (float) (length * Math.Sin (angle));
                Height   = (float) (length * Math.Cos (angle));
                if (Distance < 1E-05f) Distance = 1E-05f;
            }
        }

        [Obfuscation(ApplyToMembers = false)]
        public class CameraOptions {
            [Obfuscation]
            public CameraSetting[] Cams;
            [Obfuscation]
            public short Current;

            public CameraOptions() {
                Init();
            }
            public CameraOptions(CameraOptions camos) {
                Init();
                CopyFrom (camos);
            }
            private void Init() {
                // Camera 1 is current by default.
                Current = 1;
                Cams    = new CameraSetting[12];
                for(int i = 0; i < 12; ++i)
                    Cams [i] = new CameraSetting();
                // Fills all twelve slots with presets, unless an installed override handler
                // returns true, in which case they stay at zero values.
                CameraController.ApplyCameraPreset (this, -1);
            }

            public void CopyFrom(CameraOptions camos) {
                // A null source leaves the freshly initialised defaults in place.
                if (camos == null)
                    return;
                ObjectCopier.CopyMembersFrom (this, camos);
            }
        }
    } // end of partial class CameraController
}
