/*
 * Moves a cursor object with the mouse and reports trigger contacts and left clicks to
 * VRInputModule as pointer enter, exit and submit. The trigger callbacks track the last entered
 * collider. Each frame Update repositions the cursor, publishes its position, then submits on a
 * click if a collider is held.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/VR Cursor")]
    public class VRCursor : MonoBehaviour
    {
        public float xSens;
        public float ySens;
        private Collider currentCollider;

        public VRCursor()
        {

        }

        void Update()
        {
            Vector3 v = new Vector3();
            v.x = Input.mousePosition.x * xSens;
            // Y is scaled and then shifted by -1, so a mouse y of 0 puts the cursor at -1.
            v.y = Input.mousePosition.y * ySens - 1;
            v.z = transform.position.z;

            transform.position = v;
            VRInputModule.cursorPosition = transform.position;

            if (Input.GetMouseButtonDown(0) && currentCollider)
            {
                //we have clicked a collider so do VRInputModule.PointerSubmit with the new collider
                VRInputModule.PointerSubmit(currentCollider.gameObject);
            }
        }

        void OnTriggerEnter(Collider other)
        {
            VRInputModule.PointerEnter(other.gameObject);
            currentCollider = other;
        }

        void OnTriggerExit(Collider other)
        {
            VRInputModule.PointerExit(other.gameObject);
            // Clears only when the tracked collider leaves, so exiting an older overlap keeps the
            // newest target.
            if (currentCollider == other) currentCollider = null;
        }
    }
}
