using UnityEngine;

namespace Components
{
    /// <summary>
    /// An orthographic camera of the scene: the world camera is tagged MainCamera, the UI camera
    /// UICamera. Height is the view height in pixels at the reference pixels per unit.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class OrthoCamera : MonoBehaviour
    {
        [SerializeField]
        private float _referencePixelPerUnit = 100;

        public static OrthoCamera Main { get; private set; }

        public static OrthoCamera UI { get; private set; }

        public Camera Camera { get; private set; }

        public float ReferencePixelPerUnit => _referencePixelPerUnit;

        public float Height => Camera.orthographicSize * 2 * _referencePixelPerUnit;

        public float Ratio => Camera.aspect;

        private void Awake()
        {
            Camera = GetComponent<Camera>();
            if (CompareTag(Tags.MainCamera.ToString()))
                Main = this;
            else if (CompareTag(Tags.UICamera.ToString()))
                UI = this;
        }
    }
}
