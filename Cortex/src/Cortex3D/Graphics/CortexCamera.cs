using Microsoft.Xna.Framework;
using Cortex;

namespace Cortex3D.Graphics
{
    /// <summary>
    /// A camera the game file places; models are drawn through it.
    /// </summary>
    public class CortexCamera
    {
        public CameraData data = new CameraData();

        /// <summary>
        /// Builds the view and projection matrices and the view frustum from the camera's data.
        /// The field of view is in degrees, as the game file's other angles are.
        /// </summary>
        public void Update()
        {
            data.cameraViewMatrix = Matrix.CreateLookAt(data.position, data.target, Vector3.Up);
            data.cameraProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(data.fFov),
                CortexGlobals.fGameAspectRatio, data.fHitherPlane, data.fYonPlane);
            data.viewFrustum = new BoundingFrustum(data.cameraViewMatrix * data.cameraProjectionMatrix);
        }
    }
}
