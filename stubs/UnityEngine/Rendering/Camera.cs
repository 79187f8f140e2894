// Stand-in for Unity's Camera (UnityEngine.CoreModule): keeps its settings and projects points with real perspective math; Render draws nothing but runs the render callbacks.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);

        public static CameraCallback onPreCull, onPreRender, onPostRender;

        static Camera()
        {
            EngineLoop.OnReset += () =>
            {
                onPreCull = onPreRender = onPostRender = null;
                current = null;
            };
        }

        public static Camera current { get; private set; }

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public bool allowHDR { get; set; } = true;
        public bool allowMSAA { get; set; } = true;
        public RenderTexture targetTexture { get; set; }

        private Rect viewport = new Rect(0f, 0f, 1f, 1f);

        public Rect rect
        {
            get => viewport;
            set
            {
                float x = Mathf.Clamp01(value.x), y = Mathf.Clamp01(value.y);
                viewport = new Rect(x, y, Mathf.Clamp01(value.x + value.width) - x, Mathf.Clamp01(value.y + value.height) - y);
            }
        }

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(viewport.x * w, viewport.y * h, viewport.width * w, viewport.height * h);
            }
        }

        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;

        private float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        private float Aspect => pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float t = TanHalf;
            return new Vector3(p.x / (p.z * t * Aspect) * 0.5f + 0.5f, p.y / (p.z * t) * 0.5f + 0.5f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Rect r = pixelRect;
            float t = TanHalf;
            var local = new Vector3(((position.x - r.x) / r.width * 2f - 1f) * t * Aspect, ((position.y - r.y) / r.height * 2f - 1f) * t, 1f);
            Vector3 direction = transform.rotation * local;
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }

        public void Render()
        {
            Camera previous = current;
            current = this;
            gameObject.SendMessage("OnPreCull", null, SendMessageOptions.DontRequireReceiver);
            onPreCull?.Invoke(this);
            gameObject.SendMessage("OnPreRender", null, SendMessageOptions.DontRequireReceiver);
            onPreRender?.Invoke(this);
            onPostRender?.Invoke(this);
            gameObject.SendMessage("OnPostRender", null, SendMessageOptions.DontRequireReceiver);
            current = previous;
        }
    }
}
