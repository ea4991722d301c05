/*
 * Clears GameManager's isMouseDown flag when a pointer is released over this UI object. The empty
 * pointer-down handler is what lets Unity's event system deliver the pointer-up event to this
 * object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace WellaVik.BB{
    public class StageMouseUpEvent:MonoBehaviour,IPointerDownHandler, IPointerUpHandler
    {
        public static StageMouseUpEvent _obj;

        void Awake ()
        {
            _obj = this;
        }

        // Use this for initialization
        void Start () {

        }


        public void OnPointerDown(PointerEventData data){
        }

        public void OnPointerUp(PointerEventData data){
            GameManager._obj.isMouseDown =false;
        }
    }
}
