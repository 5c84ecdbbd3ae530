// Stand-in for the Unity engine (no registry serves it): Camera, with a plain screen-to-world
// mapping for a 1080x1920 screen at 0.01 world units per pixel.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private const float ScreenWidth = 1080f;
        private const float ScreenHeight = 1920f;
        private const float UnitsPerPixel = 0.01f;

        // The screen's centre maps to the camera's position; z is the distance along forward.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Transform tr = transform;
            return tr.position
                + tr.right * ((position.x - ScreenWidth / 2f) * UnitsPerPixel)
                + tr.up * ((position.y - ScreenHeight / 2f) * UnitsPerPixel)
                + tr.forward * position.z;
        }
    }
}
