/*
 * Drags touched rigidbodies with a spring. A touch that starts on an object with a Rigidbody moves
 * this object to the touch point and connects that body to the SpringJoint. Later touch-down
 * events over the same body keep moving this object, so the spring pulls the body after it, and
 * releasing the touch ends the drag. The touch handlers are subscribed while enabled and removed
 * on disable and destroy.
 */
using UnityEngine;

public class Dragger : MonoBehaviour {

		SpringJoint _joint;



		public Rigidbody Dragged {
				get { return _dragged;}
				// Setting this also retargets the joint, so it needs _joint from Start; setting
				// the same value returns early.
				set{
						if(_dragged == value)return;
						_joint.connectedBody = value;
						_dragged =value;
					}

		}

		void Start () {
				_joint = GetComponent<SpringJoint>();
			}

		void OnEnable(){
				EasyTouch.On_TouchStart += OnTouchStart;
				EasyTouch.On_TouchDown += OnTouchDown;
				EasyTouch.On_TouchUp += OnTouchUp;
			}


		void OnDisable(){
				EasyTouch.On_TouchStart -= OnTouchStart;
				EasyTouch.On_TouchDown -= OnTouchDown;
				EasyTouch.On_TouchUp -= OnTouchUp;
			}

		void OnDestroy(){
				EasyTouch.On_TouchStart -= OnTouchStart;
				EasyTouch.On_TouchDown -= OnTouchDown;
				EasyTouch.On_TouchUp -= OnTouchUp;
			}

		void OnTouchUp(Gesture gesture){
				// A release over nothing, or over the body being dragged, ends the drag.
				if(gesture.pickObject != null && gesture.pickObject.GetComponent<Rigidbody>() != Dragged)return;

				Dragged = null;
			}

		void OnTouchDown(Gesture gesture){
				if(gesture.pickObject==null)return;
				if(gesture.pickObject.GetComponent<Rigidbody>() != Dragged)return;

				TransformToGestureWithZ(gesture, gesture.pickObject.transform.position.z);
			}



		void OnTouchStart(Gesture gesture){
				if(!gesture.pickObject || !gesture.pickObject.GetComponent<Rigidbody>())
					return;

				TransformToGestureWithZ(gesture, gesture.pickObject.transform.position.z);
				Dragged = gesture.pickObject.GetComponent<Rigidbody>();
			}


		void TransformToGestureWithZ(Gesture gesture, float z){
				// The world point is taken at depth 0, then z is replaced so this object stays in
				// the dragged body's plane.
				Vector3 position = gesture.GetTouchToWordlPoint(0f);
				position.z = z;
				transform.position = position;
			}


		Rigidbody _dragged;
	}
