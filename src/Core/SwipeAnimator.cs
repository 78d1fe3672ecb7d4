/*
 * Turns press, drag, release and wheel events into scroll offsets on two axes, index 0 for X and 1
 * for Y. Each axis has its own value, a [min, max] range and a drag state in D_axisStatusP: 0
 * idle, 2 pressed inside refArea, 3 anchor recorded on the first drag event, 4 dragging once
 * movement from the anchor exceeds D_elasticStiffnessP. Configure must run first, since every
 * handler returns early while onP is false. ProcessTouch and ProcessDrag advance the states and
 * values; a short press and release is recorded as a tap, and a release while dragging starts
 * coasting. Update, called once per frame, fires the tap callback after the double-click window,
 * decays coasting velocity and pulls idle values back inside their range.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using App;

namespace Core
{
    /// <content>
    /// Touch scroller using elastic boundaries.
    /// Supports two-axes and one-axis scrolling. An axis condition may be set to activated.
    /// </content>
    public class SwipeAnimator
    {
        private AppGame gameP;
        private bool onP;
        /// <summary>
        /// Screen rectangle in which a press starts a gesture; drag and coasting offsets are scaled
        /// by its width and height.
        /// </summary>
        private Engine.Dimension refArea;
        /// <summary>
        /// When true and both axes are enabled, one gesture drives one axis: an axis is refused
        /// while the other is dragging, and ProcessDrag picks the axis with the larger movement.
        /// </summary>
        private bool deviceDefaultP;
        /// <summary>
        /// Latest pointer position, used for the area test, wheel events and velocity samples.
        /// </summary>
        private Vector2 D_ptOfLastTouchEvent;
        /// <summary>
        /// Set on each press and then overwritten per axis by every drag event, so ProcessDrag
        /// compares against the previous position; INVALID_TOUCH_POS marks no position.
        /// </summary>
        private Vector2 D_ptOfFirstTouchAfterDown;
        /// <summary>
        /// True while the button has been held since the last press passed to ProcessTouch.
        /// </summary>
        private bool D_casingP;
        private GestureCallback touchEventCallback;
        private object userTagP;
        /// <summary>
        /// GameTime of the last press, for the doubleClickTime tap test.
        /// </summary>
        private double lastMouseBtnDown;
        /// <summary>
        /// GameTime of the last tap release; a nonzero value means a tap is waiting to be reported
        /// by Update.
        /// </summary>
        private double lastMouseBtnUp;
        private sbyte lastBtnPressButtonType;
        private Vector2 lastBtnPressPos;
        private int lastBtnPressClickCount;
        //
        public delegate void GestureCallback(sbyte buttonType, int clickCount, float mousePosX,
                                  float mousePosY, object userTag);

        private const float axisRefAreaAsPercentOfMaxScroll = 1.0f;
        private const double touchHoldSensitivity = 0.005; //in seconds
        private const int clickRepeatMax = 100;
        private const float kineticFalloffFactor = 1.0f;
        /// <summary>
        /// Snap-back rate per second before device gain is applied.
        /// </summary>
        private const float SNAP_BACK_Kt_per_frm_fct_ref = 60.0f;
        private const int INVALID_TOUCH_POS = -9999;
        private const double doubleClickTime = 0.3; //in seconds

        public bool IsEnabled()
        { return onP; }
        public bool IsAxisEnabled(int axisParam)
        {
            if (!onP || (axisParam < 0) || (axisParam > 1))
                return false;

            return axisOnP[axisParam];
        }

        public float GetOffsetX()
        { return axisValueP[0]; }
        public float GetMinX()
        { return axisMinValueP[0]; }
        public float GetMaxX()
        { return axisMaxValueP[0]; }
        public float GetOffsetY()
        { return axisValueP[1]; }
        public float GetMinY()
        { return axisMinValueP[1]; }
        public float GetMaxY()
        { return axisMaxValueP[1]; }

        public void SetDragHandler(GestureCallback callbackParam, object userTagParam)
        {
            touchEventCallback = callbackParam;
            userTagP = userTagParam;
        }

        public void SetBounds(Engine.Dimension areaParam)
        {
            refArea.CopyFrom(areaParam);
        }

        private bool[] axisOnP = new bool[2];
        private float[] axisValueP = new float[2];
        private float[] axisMinValueP = new float[2];
        private float[] axisMaxValueP = new float[2];
        /// <summary>
        /// Multiplier for drag and coasting offsets, taken from Configure's initial value
        /// parameters.
        /// </summary>
        private float[] D_initialValueP = new float[2];
        private float[] D_initLastTouchPosP = new float[2];
        /// <summary>
        /// Per-axis state: 0 idle, 2 pressed inside refArea, 3 anchored by the first drag event, 4
        /// dragging.
        /// </summary>
        private sbyte[] D_axisStatusP = new sbyte[2];
        /// <summary>
        /// Anchor screen position recorded when the axis enters state 3.
        /// </summary>
        private float[] D_D_lastFrameMoveP = new float[2];
        /// <summary>
        /// Newest velocity sample position (with its time in D_D_lastTouchTimeP);
        /// D_initLastTouchPos2P and D_D_pastTouchTimeP hold the sample before it.
        /// </summary>
        private float[] D_D_lastTouchPosP = new float[2];
        private float[] D_initLastTouchPos2P = new float[2];
        private double[] D_D_lastTouchTimeP = new double[2];
        private double[] D_D_pastTouchTimeP = new double[2];
        /// <summary>
        /// Coasting velocity in range fractions per second; nonzero while the axis coasts.
        /// </summary>
        private float[] D_D_touchMovementP = new float[2];
        private float[] D_D_gainFactorP = new float[2];
        private double[] D_D_kineticFactionP = new double[2];
        /// <summary>
        /// Largest overshoot beyond min or max allowed while coasting; Configure sets 100.
        /// </summary>
        private float[] D_D_errorMarginP = new float[2];
        private float[] D_falloffFactorP = new float[2];
        /// <summary>
        /// Snap-back rate used by UpdateAxis.
        /// </summary>
        private float[] D_touchHoldSensitivityP = new float[2];
        /// <summary>
        /// Drag threshold in screen units between states 3 and 4.
        /// </summary>
        private float[] D_elasticStiffnessP = new float[2];
        /// <summary>
        /// When true, dragging is not clamped to [min, max].
        /// </summary>
        private bool[] axisPfreeFromMinMaxP = new bool[2];
        //
        public SwipeAnimator(AppGame gameParam)
        {
            gameP = gameParam;
            // refArea starts as the whole viewport; the animator stays disabled until Configure.
            refArea.Set(0.0f, 0.0f, (float)gameParam.ViewportManager.CurrentSize().W,
                      (float)gameP.ViewportManager.CurrentSize().H);
        }

        //destructor
        ~SwipeAnimator()
        {
            Disable();
        }

        public void Configure(in Engine.Dimension area, bool axisXparam, bool axisXactivatedParam,
                       float axisXvalueParam, float axisXminValueParam,
                       float axisXmaxValueParam, float axisXinitialValueParam,
                       float axisXelasticStiffnessParam, bool axisXfreeFromMinMaxParam,
                       bool axisYactivatedParam, float axisYvalueParam,
                       float axisYminValueParam, float axisYmaxValueParam,
                       float axisYinitialValueParam, float axisYelasticStiffnessParam,
                       bool axisYfreeFromMinMaxParam, float deviceGainFactorParam = 1.0f)
        {
            SetBounds(area);
            // The bounds are stored before validation; a zero or negative width or height disables
            // the animator instead of configuring it.
            if ((refArea.W <= 0.0f) || (refArea.H <= 0.0f))
            {
                Log2.Error("Invalid Dimension");
                Disable();
                return;
            }

            deviceDefaultP = axisXparam;

            axisOnP[0] = axisXactivatedParam;
            axisValueP[0] = axisXvalueParam;
            axisMinValueP[0] = axisXminValueParam;
            axisMaxValueP[0] = axisXmaxValueParam;
            D_initialValueP[0] = axisXinitialValueParam;
            D_initLastTouchPosP[0] = axisXvalueParam;
            D_elasticStiffnessP[0] = axisXelasticStiffnessParam;
            // A negative drag threshold is replaced by 3 screen units.
            if (D_elasticStiffnessP[0] < 0.0f)
                D_elasticStiffnessP[0] = 3.0f;
            axisPfreeFromMinMaxP[0] = axisXfreeFromMinMaxParam;

            axisOnP[1] = axisYactivatedParam;
            axisValueP[1] = axisYvalueParam;
            axisMinValueP[1] = axisYminValueParam;
            axisMaxValueP[1] = axisYmaxValueParam;
            D_initialValueP[1] = axisYinitialValueParam;
            D_initLastTouchPosP[1] = axisYvalueParam;
            D_elasticStiffnessP[1] = axisYelasticStiffnessParam;
            if (D_elasticStiffnessP[1] < 0.0f)
                D_elasticStiffnessP[1] = 3.0f;
            axisPfreeFromMinMaxP[1] = axisYfreeFromMinMaxParam;

            for (int i = 0; i < 2; i++)
            {
                D_axisStatusP[i] = 0;

                {
                    // Gain equals the axis range, or 1 when min equals max, so a range of 0 to 500
                    // gives 500; UpdateAxis multiplies coasting by it, cancelling the division by
                    // the range in StartKinetic.
                    float difference = axisMaxValueP[i] - axisMinValueP[i];
                    float x = difference / axisRefAreaAsPercentOfMaxScroll;
                    if (difference == 0.0f)
                        x = 1.0f;

                    D_D_gainFactorP[i] = 1.0f * x;
                }

                D_D_kineticFactionP[i] = touchHoldSensitivity;
                D_D_errorMarginP[i] = 100.0f;
                // Snap-back rate and velocity falloff both scale with deviceGainFactorParam.
                D_touchHoldSensitivityP[i] = SNAP_BACK_Kt_per_frm_fct_ref * deviceGainFactorParam;
                D_falloffFactorP[i] = kineticFalloffFactor * deviceGainFactorParam;
            }

            // onP is set before Reset so ResetAxis does not log, and Reset clamps the starting
            // values into range: a value of 600 with max 500 starts at 500.
            onP = true;

            Reset();
        }

        public void Disable()
        {
            onP = false;
        }

        public void Reset()
        {
            D_casingP = false;
            // Clearing lastMouseBtnUp drops any pending tap, so its callback never fires.
            lastMouseBtnUp = 0.0f;

            ResetAxis(0);
            ResetAxis(1);
        }

        private void ResetAxis(int axisParam)
        {
            // Logs when disabled but still resets the axis.
            if (!onP)
                Log2.Error("Not on");

            D_axisStatusP[axisParam] = 0;
            D_D_touchMovementP[axisParam] = 0.0f;
            // The sentinel means no previous position for the axis lock in ProcessDrag.
            if (axisParam == 0)
                D_ptOfFirstTouchAfterDown.X = INVALID_TOUCH_POS;
            if (axisParam == 1)
                D_ptOfFirstTouchAfterDown.Y = INVALID_TOUCH_POS;
            if (axisValueP[axisParam] < axisMinValueP[axisParam])
                axisValueP[axisParam] = axisMinValueP[axisParam];
            if (axisValueP[axisParam] > axisMaxValueP[axisParam])
                axisValueP[axisParam] = axisMaxValueP[axisParam];
        }

        public void SetValueX(float value)
        {
            // ResetAxis clamps the old value and stops coasting first; the new value is then
            // stored unclamped, and if it lies out of range Update pulls it back while the axis is
            // idle.
            ResetAxis(0);

            axisValueP[0] = value;
        }

        public void SetValueY(float value)
        {
            ResetAxis(1);

            axisValueP[1] = value;
        }

        public bool HandleInputEvent(in UnitStatus.UnitState mousePosParam)
        {
            // Bearing is passed on as the button number; on phones and tablets any event with a
            // nonzero Bearing is ignored at once.
            if (PlatformDetector.IsPhoneOrTablet() && (mousePosParam.Bearing != 0))
                return false;

            Vector2 mouseGiosPos = new Vector2();
            // Positions are mapped through TransformPointToScreen, except for Complete and Speed
            // events, which use the position as given.
            if ((mousePosParam.Mode != UnitStatus.UnitStateKind.Complete) &&
                 (mousePosParam.Mode != UnitStatus.UnitStateKind.Speed))
            {
                mouseGiosPos = gameP.TransformPointToScreen(mousePosParam.Position);
            }
            else
                mouseGiosPos = mousePosParam.Position;

            switch (mousePosParam.Mode)
            {
                case UnitStatus.UnitStateKind.Firing: //mouse down...

                    return ProcessTouch(mousePosParam.Bearing, true, mouseGiosPos, false, false, false);

                case UnitStatus.UnitStateKind.Pursuing: //mouse move...

                    return ProcessDrag(mouseGiosPos, 0);

                case UnitStatus.UnitStateKind.Patrolling: //mouse up...

                    return ProcessTouch(mousePosParam.Bearing, false, mouseGiosPos, false, true, false);

                case UnitStatus.UnitStateKind.Guarding: //mouse button up outside...

                    return ProcessTouch(mousePosParam.Bearing, false, mouseGiosPos, false, true, false);

                case UnitStatus.UnitStateKind.Resting: //mouse button pressed outside...

                    return ProcessTouch(mousePosParam.Bearing, false, mouseGiosPos, true, false, false);

                case UnitStatus.UnitStateKind.Position: //mouse cursor moved outside...

                    return ProcessDrag(mouseGiosPos, 0);

                case UnitStatus.UnitStateKind.Complete: //mouse scroll wheel moved...

                    if (mousePosParam.Bearing != 0)
                        return false;

                    // The wheel event reuses the last touch position and treats IsDocked as the
                    // press state; since update is true, a release here can complete a tap.
                    return ProcessTouch(mousePosParam.Bearing, mousePosParam.IsDocked, D_ptOfLastTouchEvent, false, true, false);

                case UnitStatus.UnitStateKind.Speed: //mouse clicked on forbidden window

                    // Speed events scroll by mousePosParam.Speed directly and bypass the press
                    // state machine.
                    return ScrollBy(mousePosParam.Speed);
                default:
                    return false;
            }
        }

        public bool ProcessTouch(sbyte btnNum, bool down, in Vector2 pos, bool forbiddenP, bool update, bool casingP)
        {
            if (!onP)
                return false;

            // Only button 0 is handled.
            if (btnNum != 0)
                return false;


            // A press outside the window, or casingP, cancels any press, drag and pending tap
            // through Reset.
            if (forbiddenP || casingP)
            {
                Reset();

                return false;
            }

            bool touched = false;

            D_ptOfLastTouchEvent = pos;
            if (down)
                D_ptOfFirstTouchAfterDown = pos;

            if ((btnNum == 0) && (down))
                lastMouseBtnDown = gameP.GameTime;

            // Tap test: the button was held and is now released, and every enabled axis is in
            // state 2 or 3, that is pressed inside refArea but not yet dragging; with both axes
            // disabled any release qualifies.
            if ((D_casingP) && (btnNum == 0) && (!down))
            {
                if ((axisOnP[0] && axisOnP[1] && D_axisStatusP[0] > 0 && D_axisStatusP[0] < 4 && D_axisStatusP[1] > 0 && D_axisStatusP[1] < 4)
                     || ((axisOnP[0] && !axisOnP[1] && D_axisStatusP[0] > 0 && D_axisStatusP[0] < 4))
                     || ((!axisOnP[0] && axisOnP[1] && D_axisStatusP[1] > 0 && D_axisStatusP[1] < 4))
                     || (!axisOnP[0] && !axisOnP[1]))
                {
                    // The release must also come within doubleClickTime of the press: pressed at
                    // 1.00 s and released at 1.20 s counts, while a release at 1.40 s falls
                    // through to the normal release below.
                    if (gameP.GameTime < lastMouseBtnDown + doubleClickTime)
                    {
                        // With update false the release is ignored entirely: the axes keep their
                        // states and D_casingP stays set.
                        if (!update)
                            return false;

                        // A tap while an earlier one is still pending (lastMouseBtnUp set and not
                        // yet reported by Update) raises the click count; otherwise counting
                        // restarts at 1.
                        if (lastMouseBtnUp != 0.0f)
                            lastBtnPressClickCount++;
                        else
                            lastBtnPressClickCount = 1;
                        lastMouseBtnUp = gameP.GameTime;

                        // The axes go straight back to idle and the early return skips TouchAxis,
                        // so a tap never starts coasting.
                        D_axisStatusP[0] = 0;
                        D_axisStatusP[1] = 0;

                        lastBtnPressButtonType = btnNum;
                        lastBtnPressPos = pos;

                        return true;
                    }
                }
            }

            // Each enabled axis handles the press or release on its own; the result is true if
            // either axis accepted it.
            if ((axisOnP[0]) && (TouchAxis(0, btnNum, down, pos.X)))
                touched = true;
            if ((axisOnP[1]) && (TouchAxis(1, btnNum, down, pos.Y)))
                touched = true;

            // Records whether the button is now held, for the tap test on the next release.
            D_casingP = down;

            return touched || false;
        }

        private bool TouchAxis(int axisParam, sbyte btnNumParam, bool down, float touchPosParam)
        {
            if (!onP)
                return false;

            if (down)
            {
                int otherAxis = 1 - axisParam;
                // Under the axis lock, a press is refused while the other axis is already
                // dragging.
                if ((deviceDefaultP) && (axisOnP[otherAxis]) && (D_axisStatusP[otherAxis] >= 4))
                    return false;

                // A new press clears leftover state and sets velocity back to 0, so touching the
                // screen stops a coasting axis.
                if ((D_axisStatusP[axisParam] != 0) || (D_D_touchMovementP[axisParam] != 0))
                    ResetAxis(axisParam);

                // IsInArea tests D_ptOfLastTouchEvent, which ProcessTouch has just set to this
                // press position.
                if (!IsInArea())
                    return false;

                D_axisStatusP[axisParam] = 2;
                return true;
            }
            else
            {
                // A release on an axis that was never pressed inside the area re-clamps its value
                // and reports false.
                if (D_axisStatusP[axisParam] == 0)
                {
                    ResetAxis(axisParam);

                    return false;
                }

                // States 2 and 3 end without coasting; only state 4 calls StartKinetic, before the
                // state is cleared, because StartKinetic requires state 4.
                if ((D_axisStatusP[axisParam] < 4))
                    D_axisStatusP[axisParam] = 0;
                else
                {
                    StartKinetic(axisParam);
                    D_axisStatusP[axisParam] = 0;

                    return true;
                }
            }

            return true;
        }

        public bool SimulateTap(sbyte btnNum, in Vector2 pos)
        {
            if (btnNum != 0)
                return false;

            {
                // Press and release share one GameTime, so the tap test succeeds when the press
                // left every enabled axis in state 2, that is when pos lies inside refArea; the
                // release result is returned.
                ProcessTouch(btnNum, true, pos, false, true, false);
                return ProcessTouch(btnNum, false, pos, false, true, false);
            }
        }

        public bool ProcessDrag(in Vector2 pos, int axisParam = 0)
        {
            if (!onP)
                return false;

            // Only the default value 0 is accepted; the parameter does not select an axis.
            if (axisParam != 0)
                return false;

            bool touched = false;

            D_ptOfLastTouchEvent = pos;
            // Axis lock: with deviceDefaultP set, both axes on and neither yet dragging, only the
            // axis with the larger movement since the previous event is driven. Moving 5 in X and
            // 2 in Y drives only X; ties go to Y.
            if ((deviceDefaultP) && (axisOnP[0]) && (axisOnP[1])
                 && (D_axisStatusP[0] < 4) && (D_axisStatusP[1] < 4))
            {
                float a = MathUtil.Abs(D_ptOfLastTouchEvent.X -
                                          D_ptOfFirstTouchAfterDown.X);
                float b = MathUtil.Abs(D_ptOfLastTouchEvent.Y -
                                          D_ptOfFirstTouchAfterDown.Y);
                if (a > b)
                {
                    if ((axisOnP[0]) && (DragAxis(0, pos.X, refArea.W)))
                        touched = true;
                }
                else
                    if ((axisOnP[1]) && (DragAxis(1, pos.Y, refArea.H)))
                    touched = true;
            }
            else
            {
                // Without the lock, both enabled axes follow the pointer independently.
                if ((axisOnP[0]) && (DragAxis(0, pos.X, refArea.W)))
                    touched = true;
                if ((axisOnP[1]) && (DragAxis(1, pos.Y, refArea.H)))
                    touched = true;
            }

            return touched;
        }

        private bool DragAxis(int axisParam, float screenPosParam, float screenAreaSizeParam)
        {
            if (!onP)
                return false;

            int otherAxis = 1 - axisParam;
            // Under the axis lock, the other axis dragging blocks this one for the rest of the
            // gesture.
            if ((deviceDefaultP) && (axisOnP[otherAxis]) && (D_axisStatusP[otherAxis] >= 4))
                return false;

            // First move after a press: this position becomes the anchor for both the threshold
            // and the offset, the current axis value becomes the base, and both velocity samples
            // start here.
            if (D_axisStatusP[axisParam] == 2)
            {
                D_D_lastFrameMoveP[axisParam] = screenPosParam;
                D_D_lastTouchPosP[axisParam] = screenPosParam;
                D_initLastTouchPos2P[axisParam] = screenPosParam;
                D_D_lastTouchTimeP[axisParam] = gameP.GameTime;
                D_D_pastTouchTimeP[axisParam] = gameP.GameTime;
                D_initLastTouchPosP[axisParam] = axisValueP[axisParam];
                D_D_touchMovementP[axisParam] = 0.0f;
                D_axisStatusP[axisParam] = 3;
                if (axisParam == 0)
                    D_ptOfFirstTouchAfterDown.X = screenPosParam;
                if (axisParam == 1)
                    D_ptOfFirstTouchAfterDown.Y = screenPosParam;
                return true;
            }
            else if (D_axisStatusP[axisParam] == 3)
            {
                // Movement from the anchor must exceed D_elasticStiffnessP (3 by default) before
                // dragging starts, so small jitter during a tap does not scroll.
                if (MathUtil.Abs(screenPosParam - D_D_lastFrameMoveP[axisParam]) >
                                           D_elasticStiffnessP[axisParam])
                {
                    D_axisStatusP[axisParam] = 4;
                    if (axisParam == 0)
                        D_ptOfFirstTouchAfterDown.X = screenPosParam;
                    if (axisParam == 1)
                        D_ptOfFirstTouchAfterDown.Y = screenPosParam;
                }
                return true;
            }
            else if (D_axisStatusP[axisParam] == 4)
            {
                // The offset is measured from the anchor, not from where the threshold was passed,
                // and is scaled by the area size and D_initialValueP; the value grows as the
                // pointer moves toward smaller coordinates. Example: area 640, D_initialValueP
                // 1000, anchor 300, pointer 236 gives -(236 - 300) / 640 = 0.1, times 1000 = 100
                // added to the base value.
                float lastFrameMove = -(screenPosParam - D_D_lastFrameMoveP[axisParam]) / screenAreaSizeParam;
                lastFrameMove *= D_initialValueP[axisParam];
                float val = D_initLastTouchPosP[axisParam] + lastFrameMove;
                // Clamped to [min, max] unless the axis is free; a free value beyond the range is
                // pulled back by Update once the axis is idle again.
                if (!axisPfreeFromMinMaxP[axisParam])
                {
                    if (val < axisMinValueP[axisParam])
                        val = axisMinValueP[axisParam];
                    else
                        if (val > axisMaxValueP[axisParam])
                        val = axisMaxValueP[axisParam];
                }
                axisValueP[axisParam] = val;
                // A new velocity sample is taken only after more than D_D_kineticFactionP (0.005
                // s) has passed and the position has changed; the previous newest sample moves
                // into the older slots.
                if (gameP.GameTime - D_D_lastTouchTimeP[axisParam] > D_D_kineticFactionP[axisParam])
                {
                    if (screenPosParam != D_D_lastTouchPosP[axisParam])
                    {
                        D_initLastTouchPos2P[axisParam] = D_D_lastTouchPosP[axisParam];
                        D_D_lastTouchPosP[axisParam] = screenPosParam;
                        D_D_pastTouchTimeP[axisParam] = D_D_lastTouchTimeP[axisParam];
                        D_D_lastTouchTimeP[axisParam] = gameP.GameTime;
                    }
                }
                if (axisParam == 0)
                    D_ptOfFirstTouchAfterDown.X = screenPosParam;
                if (axisParam == 1)
                    D_ptOfFirstTouchAfterDown.Y = screenPosParam;
                return true;
            }
            else
            {
                // Idle axes only track the position and report no change.
                if (axisParam == 0)
                    D_ptOfFirstTouchAfterDown.X = screenPosParam;
                if (axisParam == 1)
                    D_ptOfFirstTouchAfterDown.Y = screenPosParam;
                return false;
            }
        }

        private bool ScrollBy(float value)
        {
            if (!onP)
                return false;

            bool changed = false;
            if (axisOnP[0])
            {
                if (ScrollAxis(0, value))
                    changed = true;
            }
            if (axisOnP[1])
            {
                if (ScrollAxis(1, value))
                    changed = true;
            }

            return changed;
        }

        private bool ScrollAxis(int axisParam, float normalizedValueInt)
        {
            // Wheel steps subtract from the value and are always clamped to [min, max], even on
            // free axes: value 8 with min 0 becomes 6 for step 2 and 0 for step 10.
            float val = axisValueP[axisParam] - normalizedValueInt;
            if (val < axisMinValueP[axisParam])
                val = axisMinValueP[axisParam];
            else if (val > axisMaxValueP[axisParam])
                val = axisMaxValueP[axisParam];
            if (axisParam == 0)
                D_ptOfFirstTouchAfterDown.X = val;
            if (axisParam == 1)
                D_ptOfFirstTouchAfterDown.Y = val;
            axisValueP[axisParam] = val;
            // Reports true whether or not the value actually moved.
            return true;
        }

        public bool IsDragging()
        {
            if (!onP)
                return false;

            // True only while an enabled axis is in state 4, not for a press that has not passed
            // the threshold.
            if ((axisOnP[0] && D_axisStatusP[0] >= 4) || (axisOnP[1] && D_axisStatusP[1] >= 4))
                return true;
            return false;
        }

        public bool Update()
        {
            if (!onP)
                return false;

            bool changed = false;

            // While a tap is pending, the axes are not advanced at all. Once doubleClickTime has
            // passed since the last release, the callback fires once with the collected click
            // count: a release at 2.0 s is reported on the first Update at or after 2.3 s.
            if (lastMouseBtnUp != 0.0f)
            {
                if (gameP.GameTime >= lastMouseBtnUp + doubleClickTime)
                {
                    lastMouseBtnUp = 0.0f;
                    touchEventCallback?.Invoke(lastBtnPressButtonType, lastBtnPressClickCount,
                                        lastBtnPressPos.X, lastBtnPressPos.Y, userTagP);
                }
                return true;
            }

            if (axisOnP[0] && UpdateAxis(0, refArea.W))
                changed = true;
            if (axisOnP[1] && UpdateAxis(1, refArea.H))
                changed = true;

            return changed;
        }

        private bool UpdateAxis(int axisParam, float screenAreaParam)
        {
            if (!onP)
                return false;

            bool changed = false;
            // While dragging, a sample is also taken each interval from the last pointer position
            // even without movement, so holding still before release makes the two samples equal
            // and StartKinetic adds no velocity.
            if (D_axisStatusP[axisParam] == 4)
            {
                if (gameP.GameTime - D_D_lastTouchTimeP[axisParam] > D_D_kineticFactionP[axisParam])
                {
                    D_initLastTouchPos2P[axisParam] = D_D_lastTouchPosP[axisParam];
                    if (axisParam == 0)
                        D_D_lastTouchPosP[axisParam] = D_ptOfLastTouchEvent.X;
                    if (axisParam == 1)
                        D_D_lastTouchPosP[axisParam] = D_ptOfLastTouchEvent.Y;
                    D_D_pastTouchTimeP[axisParam] = D_D_lastTouchTimeP[axisParam];
                    D_D_lastTouchTimeP[axisParam] = gameP.GameTime;
                    changed = true;
                }
            }

            if (D_D_touchMovementP[axisParam] != 0)
            {
                // Coasting step: velocity times the step time, D_initialValueP and gain, over the
                // area size. With velocity -2.4, step 1/60 s, D_initialValueP 640, area 640 and
                // gain 500, a is -20, so the value rises by 20 this frame.
                float a = D_D_touchMovementP[axisParam] * gameP.FixedStepSeconds;
                a *= D_initialValueP[axisParam];
                a /= screenAreaParam;
                a *= D_D_gainFactorP[axisParam];
                axisValueP[axisParam] -= a;
                // Coasting may overshoot the range by at most D_D_errorMarginP; reaching that
                // limit stops the motion, and snap-back then brings the value back.
                if (axisValueP[axisParam] > axisMaxValueP[axisParam] + D_D_errorMarginP[axisParam])
                {
                    axisValueP[axisParam] = axisMaxValueP[axisParam] + D_D_errorMarginP[axisParam];
                    D_D_touchMovementP[axisParam] = 0.0f;
                }
                if (axisValueP[axisParam] < axisMinValueP[axisParam] - D_D_errorMarginP[axisParam])
                {
                    axisValueP[axisParam] = axisMinValueP[axisParam] - D_D_errorMarginP[axisParam];
                    D_D_touchMovementP[axisParam] = 0.0f;
                }

                // Velocity shrinks by the fraction falloff × step each frame, e.g. by 1/60 with
                // falloff 1 and step 1/60 s, and is zeroed once within 0.001 of zero so that
                // coasting ends.
                if (D_D_touchMovementP[axisParam] > 0.0f)
                {
                    D_D_touchMovementP[axisParam] -= D_D_touchMovementP[axisParam] *
                                                        D_falloffFactorP[axisParam] *
                                                        gameP.FixedStepSeconds;
                    if (D_D_touchMovementP[axisParam] <= 0.001f)
                        D_D_touchMovementP[axisParam] = 0.0f;
                }
                else
                {
                    D_D_touchMovementP[axisParam] -= D_D_touchMovementP[axisParam] *
                                                        D_falloffFactorP[axisParam] *
                                                        gameP.FixedStepSeconds;
                    if (D_D_touchMovementP[axisParam] >= -0.001f)
                        D_D_touchMovementP[axisParam] = 0.0f;
                }

                changed = true;
            }

            // Snap-back runs only when the axis is idle, which includes coasting: the value moves
            // toward the bound by (distance + 1) × rate × step and is clamped at the bound; the +1
            // keeps the step from shrinking to nothing near the bound. With min 0, value -20, rate
            // 60 and step 1/60 s, the value gains 21 and is clamped to 0 in one frame.
            if (D_axisStatusP[axisParam] == 0)
            {
                if (axisValueP[axisParam] < axisMinValueP[axisParam])
                {
                    axisValueP[axisParam] += (axisMinValueP[axisParam] - axisValueP[axisParam] + 1.0f) * D_touchHoldSensitivityP[axisParam] * gameP.FixedStepSeconds;

                    if (axisValueP[axisParam] > axisMinValueP[axisParam])
                        axisValueP[axisParam] = axisMinValueP[axisParam];

                    changed = true;
                }
                if (axisValueP[axisParam] > axisMaxValueP[axisParam])
                {
                    axisValueP[axisParam] -= (axisValueP[axisParam] - axisMaxValueP[axisParam] + 1.0f) * D_touchHoldSensitivityP[axisParam] * gameP.FixedStepSeconds;

                    if (axisValueP[axisParam] < axisMaxValueP[axisParam])
                        axisValueP[axisParam] = axisMaxValueP[axisParam];

                    changed = true;
                }
            }

            return changed;
        }

        private bool IsInArea()
        {
            // Left and top edges count as inside, right and bottom edges as outside.
            if ((D_ptOfLastTouchEvent.X >= refArea.X) &&
                (D_ptOfLastTouchEvent.X < refArea.X + refArea.W) &&
                (D_ptOfLastTouchEvent.Y >= refArea.Y) &&
                (D_ptOfLastTouchEvent.Y < refArea.Y + refArea.H))
            {
                return true;
            }
            return false;
        }

        private void StartKinetic(int axisParam)
        {
            // Coasting is started only on phones and tablets; elsewhere a release simply stops the
            // axis.
            if (!PlatformDetector.IsPhoneOrTablet())
                return; //not supported

            if (D_axisStatusP[axisParam] != 4)
                return;

            // Takes a final sample at the release point if enough time has passed and the pointer
            // moved since the last sample.
            if (gameP.GameTime - D_D_lastTouchTimeP[axisParam] > D_D_kineticFactionP[axisParam])
            {
                if (((axisParam == 0) && (D_ptOfLastTouchEvent.X != D_D_lastTouchPosP[axisParam]))
                    || ((axisParam == 1) && (D_ptOfLastTouchEvent.Y != D_D_lastTouchPosP[axisParam])))
                {
                    D_initLastTouchPos2P[axisParam] = D_D_lastTouchPosP[axisParam];
                    if (axisParam == 0)
                        D_D_lastTouchPosP[axisParam] = D_ptOfLastTouchEvent.X;
                    if (axisParam == 1)
                        D_D_lastTouchPosP[axisParam] = D_ptOfLastTouchEvent.Y;
                    D_D_pastTouchTimeP[axisParam] = D_D_lastTouchTimeP[axisParam];
                    D_D_lastTouchTimeP[axisParam] = gameP.GameTime;
                }
            }

            // Velocity is the distance between the two newest samples over their time gap, divided
            // by the range to give range fractions per second: samples 120 units apart toward
            // smaller coordinates in 0.1 s with range 500 give -1200 / 500 = -2.4.
            float a = D_D_lastTouchPosP[axisParam] - D_initLastTouchPos2P[axisParam];
            float b = (float)(D_D_lastTouchTimeP[axisParam] - D_D_pastTouchTimeP[axisParam]);

            float narrowing = axisMaxValueP[axisParam] - axisMinValueP[axisParam];
            if (narrowing == 0.0f)
                narrowing = 1.0f;

            // Moves of 3 units or less between the samples, or a zero time gap, add nothing;
            // otherwise the result is added to any velocity already present.
            if ((b > 0.0f) && (MathUtil.Abs(a) > 3.0f))
                D_D_touchMovementP[axisParam] += (a / b) / narrowing;
        }
    }
}
