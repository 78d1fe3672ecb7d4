/*
 * Writes fixed camera values into the CameraOptions passed in. Each index from 0 to 11 has one
 * preset, which sets From, Side, Distance, Height, FOV and Aspect on the aa.Cams entry at that
 * index. A negative ab applies all twelve presets in order, a value from 0 to 11 applies just that
 * one, and a larger value changes nothing. The method returns true in every case, so the result
 * does not show whether a preset matched.
 */
namespace Hud
{
    /// <summary>
    /// Holds no state; the presets are literals in code, so changing a camera means editing the
    /// matching branch.
    /// </summary>
    public static class CameraPresets
    {
        /* MAIN.
         **********************************************************************/
        
        public static bool ApplyCameraPresets(global::App.Friends.CameraController.CameraOptions aa, int ab)
        {
            // -1 = All
            if (ab < 0 || ab == 0)
            {
                // Each branch reads aa.Cams at a fixed index, so aa.Cams must reach index 11 when
                // ab is negative, or reach the single index requested.
                global::App.Friends.CameraController.CameraSetting cam = aa.Cams[0];
                cam.From = new Microsoft.Xna.Framework.Vector3(0.0f, -0.05981f, -100.0f);
                cam.Side = 0;
                cam.Distance = 0.0001f;
                cam.Height = 215.16994f;
                cam.FOV = 30.0f;
                cam.Aspect = 1.2304f;
            }
            // Every branch sets Side to 0 and, except at index 11, FOV to 30; the presets differ
            // in From, Distance, Height and Aspect.
            if (ab < 0 || ab == 1)
            {
                global::App.Friends.CameraController.CameraSetting cam = aa.Cams[1];
                cam.From = new Microsoft.Xna.Framework.Vector3(0.0f, 3.38411f, 12.14954f);
                cam.Side = 0;
                cam.Distance = 16.82251f;
                cam.Height = 100.23923f;
                cam.FOV = 30.0f;
                cam.Aspect = 1.25997f;
            }
            // The branches are separate ifs rather than else-ifs, which lets a negative ab run
            // every one of them.
            if (ab < 0 || ab == 2)
            {
                global::App.Friends.CameraController.CameraSetting cam = aa.Cams[2];
                cam.From = new Microsoft.Xna.Framework.Vector3(0.0f, 3.90467f, 6.36364f);
                cam.Side = 0;
                cam.Distance = 27.10287f;
                cam.Height = 100.7944f;
                cam.FOV = 30.0f;
                cam.Aspect = 1.2998f;
            }
            if (ab < 0 || ab == 3)
            {
                global::App.Friends.CameraController.CameraSetting cam = aa.Cams[3];
                cam.From = new Microsoft.Xna.Framework.Vector3(0.0f, 8.11026f, 11.78246f);
                cam.Side = 0;
                cam.Distance = 35.06892f;
                cam.Height = 85.51874f;
                cam.FOV = 30.0f;
                cam.Aspect = 1.3504f;
            }
            if (ab < 0 || ab == 4)
            {
                global::App.Friends.CameraController.CameraSetting cam = aa.Cams[4];
                cam.From = new Microsoft.Xna.Framework.Vector3(0.0f, 14.41869f, 14.95327f);
                cam.Side = 0;
                cam.Distance = 42.05613f;
                cam.Height = 66.91589f;
                cam.FOV = 30.0f;
                cam.Aspect = 1.38498f;
            }
            // Indexes 0, 5 and 11 share one pattern, a From z of -100 with a Distance of 0.0001,
            // and differ in From y, Height, Aspect and, for index 11, FOV.
            if (ab < 0 || ab == 5)
            {
                global::App.Friends.CameraController.CameraSetting cam = aa.Cams[5];
                cam.From = new Microsoft.Xna.Framework.Vector3(0.0f, 0.03869f, -100.0f);
                cam.Side = 0;
                cam.Distance = 0.0001f;
                cam.Height = 207.25922f;
                cam.FOV = 30.0f;
                cam.Aspect = 1.24897f;
            }
            if (ab < 0 || ab == 6)
            {
                global::App.Friends.CameraController.CameraSetting cam = aa.Cams[6];
                cam.From = new Microsoft.Xna.Framework.Vector3(0.0f, -5.19167f, -27.10281f);
                cam.Side = 0;
                cam.Distance = 34.57951f;
                cam.Height = 127.24423f;
                cam.FOV = 30.0f;
                cam.Aspect = 1.28534f;
            }
            if (ab < 0 || ab == 7)
            {
                global::App.Friends.CameraController.CameraSetting cam = aa.Cams[7];
                cam.From = new Microsoft.Xna.Framework.Vector3(0.0f, 6.37531f, 5.34909f);
                cam.Side = 0;
                cam.Distance = 39.63995f;
                cam.Height = 79.50245f;
                cam.FOV = 30.0f;
                cam.Aspect = 1.406f;
            }
            if (ab < 0 || ab == 8)
            {
                global::App.Friends.CameraController.CameraSetting cam = aa.Cams[8];
                cam.From = new Microsoft.Xna.Framework.Vector3(0.0f, 8.57492f, 12.14954f);
                cam.Side = 0;
                cam.Distance = 38.31782f;
                cam.Height = 88.97268f;
                cam.FOV = 30.0f;
                cam.Aspect = 1.27651f;
            }
            if (ab < 0 || ab == 9)
            {
                global::App.Friends.CameraController.CameraSetting cam = aa.Cams[9];
                cam.From = new Microsoft.Xna.Framework.Vector3(0.0f, 2.16355f, -4.6729f);
                cam.Side = 0;
                cam.Distance = 58.87854f;
                cam.Height = 81.85175f;
                cam.FOV = 30.0f;
                cam.Aspect = 1.38855f;
            }
            if (ab < 0 || ab == 10)
            {
                global::App.Friends.CameraController.CameraSetting cam = aa.Cams[10];
                cam.From = new Microsoft.Xna.Framework.Vector3(0.0f, 9.0f, 12.14954f);
                cam.Side = 0;
                cam.Distance = 38.31782f;
                cam.Height = 85.30841f;
                cam.FOV = 30.0f;
                cam.Aspect = 1.21f;
            }
            // This last preset is the only one with an FOV of 31.1 and an Aspect below 1.
            if (ab < 0 || ab == 11)
            {
                global::App.Friends.CameraController.CameraSetting cam = aa.Cams[11];
                cam.From = new Microsoft.Xna.Framework.Vector3(0.0f, 0.0f, -100.0f);
                cam.Side = 0;
                cam.Distance = 0.0001f;
                cam.Height = 204.16672f;
                cam.FOV = 31.1f;
                cam.Aspect = 0.98331f;
            }
            return true;
        }
    }
}
