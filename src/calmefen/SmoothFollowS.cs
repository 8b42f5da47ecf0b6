/*
 * Each fixed step, places the camera distance units behind the target along the target's yaw, at
 * the target's height plus height. It then eases toward that spot and toward facing the target,
 * and adds RotateDirection to its Euler angles. pauseFollow zeroes every factor without touching
 * the fields, while zero() clears the fields and the target. When auto reset is on, OnEnable and
 * OnDisable restore the local pose saved by setAutoReset(true).
 */
using UnityEngine;

namespace calmefen
{
    // This camera smoothes out rotation around the y-axis and height.
    // Horizontal Distance to the target is always fixed.
    // There are many different ways to smooth the rotation but doing it this way gives you a lot of control over how the camera behaves.
    public class SmoothFollowS : MonoBehaviour
    {
        [SerializeField]
        public Transform target;
        [SerializeField]
        public float distance = 2.0f;
        [SerializeField]
        public float height = 1.0f;
        public Vector3 RotateDirection = Vector3.zero;
        [SerializeField]
        public float distanceDamping = 2.0f;
        [SerializeField]
        public float rotationDamping;
        [SerializeField]
        public float heightDamping = 0.5f;

        private bool _isPauseFollow = false;
        private Vector3 _vec3SrcPosition;
        private Quaternion _quatSrcRotation;
        private bool _isAutoReset = false;

        public void zero()
        {
            target = null;
            distance = 0;
            height = 0;
            RotateDirection = Vector3.zero;
            distanceDamping = 0;
            rotationDamping = 0;
            heightDamping = 0;
        }

        public void pauseFollow()
        {
            _isPauseFollow = true;
        }

        public void resumeFollow()
        {
            _isPauseFollow = false;
        }

        void Start() { }

        void FixedUpdate()
        {
            // Early out if we don't have a target
            if( null == target )
                return;

            // Each lerp factor is damping × deltaTime, so damping 2 with a 0.02 s step closes 4%
            // of the remaining gap, and 0 freezes that part.
            float newdistanceDamping = distanceDamping;
            float newrotationDamping = rotationDamping;
            float newheightDamping = heightDamping;

            if( _isPauseFollow )
            {
                newrotationDamping = newheightDamping = newdistanceDamping = 0;
            }

            // Calculate the current rotation angles
            float wantedRotationAngle = target.eulerAngles.y;
            float wantedHeight = target.position.y + height;
            float currentRotationAngle = transform.eulerAngles.y;
            float currentHeight = transform.position.y;

            // Damp the rotation around the y-axis
            currentRotationAngle = Mathf.LerpAngle( currentRotationAngle, wantedRotationAngle, newrotationDamping * Time.deltaTime );
            // Damp the height
            currentHeight = Mathf.Lerp( currentHeight, wantedHeight, newheightDamping * Time.deltaTime );

            // Convert the angle into a rotation
            Quaternion currentRotation = Quaternion.Euler( 0, currentRotationAngle, 0 );

            // Set the position of the camera on the x-z plane to:
            // distance meters behind the target
            Vector3 oldposition = transform.position;
            transform.position = target.position;
            transform.position -= currentRotation * Vector3.forward * distance;

            // Set the height of the camera
            Vector3 tmpPos = new Vector3( transform.position.x, currentHeight, transform.position.z );
            Vector3 fPos;
            fPos = new Vector3();
            fPos.x = Mathf.Lerp( oldposition.x, tmpPos.x, newdistanceDamping * Time.deltaTime );
            fPos.y = Mathf.Lerp( oldposition.y, tmpPos.y, newdistanceDamping * Time.deltaTime );
            fPos.z = Mathf.Lerp( oldposition.z, tmpPos.z, newdistanceDamping * Time.deltaTime );
            transform.position = fPos;

            // Always look at the target
            Vector3 prevAngles = transform.eulerAngles;
            transform.LookAt( target );
            Vector3 lookAtAngles = transform.eulerAngles;
            lookAtAngles.x = Mathf.LerpAngle( prevAngles.x, lookAtAngles.x, newdistanceDamping * Time.deltaTime );
            lookAtAngles.y = Mathf.LerpAngle( prevAngles.y, lookAtAngles.y, newdistanceDamping * Time.deltaTime );
            lookAtAngles.z = Mathf.LerpAngle( prevAngles.z, lookAtAngles.z, newdistanceDamping * Time.deltaTime );
            transform.eulerAngles = lookAtAngles;

            // Added every fixed step; with low factors the next step starts from these angles, so
            // this acts as a spin in degrees per step.
            this.transform.eulerAngles = new Vector3( transform.eulerAngles.x + this.RotateDirection.x, transform.eulerAngles.y + this.RotateDirection.y, transform.eulerAngles.z + this.RotateDirection.z );
        }

        void OnEnable()
        {
            if( _isAutoReset )
            {
                resetTransform();
            }
        }

        void OnDisable()
        {
            if( _isAutoReset )
            {
                resetTransform();
            }
        }

        /// <summary>
        /// Saves the current local pose only when enabling; false keeps any pose saved earlier.
        /// </summary>
        public void setAutoReset( bool autoReset )
        {
            this._isAutoReset = autoReset;
            if( autoReset )
            {
                this._vec3SrcPosition = this.transform.localPosition;
                this._quatSrcRotation = this.transform.localRotation;
            }
        }
        public void resetTransform()
        {
            this.transform.localPosition = this._vec3SrcPosition;
            this.transform.localRotation = this._quatSrcRotation;
        }
    }
}
