// A plain stand-in for the Cinemachine package: a virtual camera that follows its target, kept inside
// the bounds of its confiner's shape. Not Unity's code; see README.md.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow;

        void LateUpdate()
        {
            if (Follow == null)
            {
                return;
            }
            Vector3 position = Follow.position;
            Collider2D shape = GetComponent<CinemachineConfiner>()?.m_BoundingShape2D;
            if (shape != null)
            {
                Bounds bounds = shape.bounds;
                position.x = Mathf.Clamp(position.x, bounds.min.x, bounds.max.x);
                position.y = Mathf.Clamp(position.y, bounds.min.y, bounds.max.y);
            }
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }

    public class CinemachineConfiner : MonoBehaviour
    {
        public Collider2D m_BoundingShape2D;
    }
}
