/*
 * Extends the UI slider with a drag-aware value setter and a separate change event. That event
 * fires only when a drag ends or the bar is clicked, so code can push playback progress into
 * value2 without it being reported back as a seek. It also sizes a child buffer bar, found at
 * BufferArea/Buffer, by moving its right anchor to a 0–1 fraction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Media
{
    public class VideoSlider : Slider, IBeginDragHandler, IEndDragHandler, IPointerClickHandler
    {
        private SliderEvent mSliderEvent=new SliderEvent();

        /// <summary>
        /// While the user drags, writes go to the backing field only, so periodic progress updates
        /// do not pull the handle away from the pointer.
        /// </summary>
        public float value2
        {
            get { return base.value; }
            set
            {
                if (!bDrag)
                {
                    // Passing false updates the handle without firing the slider's own
                    // onValueChanged.
                    this.Set(value, false);
                }
                else
                {
                    m_Value = value;
                }
            }
        }

        /// <summary>
        /// Callback executed when the value of the slider is changed.
        /// </summary>
        public SliderEvent onValueChanged2
        {
            get { return mSliderEvent; }
            set { mSliderEvent = value; }
        }

        bool bDrag;


        RectTransform m_BufferRect;
        protected override void Start()
        {
            base.Start();
            Transform trans = transform.Find("BufferArea/Buffer");
            if (trans != null)
                m_BufferRect = trans.rectTransform();

            m_BufferRect.anchorMax=new Vector2(0,1);
        }
        
        public void OnBeginDrag(PointerEventData eventData)
        {
            bDrag = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (onValueChanged2 != null)
            {
                onValueChanged2.Invoke(value);                
            }

            UpdateBufferRect(value);
            bDrag = false;
        }


        public void OnPointerClick(PointerEventData eventData)
        {
            if (onValueChanged2 != null)
            {
                onValueChanged2.Invoke(value);
            }

            //先绘制，后不管
            UpdateBufferRect(value);
        }

        public void UpdateBufferRect(float value)
        {
            // Clamped to 0–1 before use, so 1.3 gives a full bar and -0.2 an empty one.
            value = Mathf.Max(0, Mathf.Min(1, value));
            if (m_BufferRect != null)
            {
                m_BufferRect.anchorMax = new Vector2(value, 1);
            }
        }

        public bool GetDragState()
        {
            return bDrag;
        }


        /// <summary>
        /// Looks the buffer bar up again if Start has not run yet, then shows or hides it.
        /// </summary>
        public void ChangeBufferRectState(bool isOpen)
        {
            if (m_BufferRect == null)
            {
                Transform trans = transform.Find("BufferArea/Buffer");
                if (trans != null)
                    m_BufferRect = trans.rectTransform();
            }

            if (isOpen)
            {
                m_BufferRect.gameObject.SetActive(true);
            }
            else
            {
                m_BufferRect.gameObject.SetActive(false);
            }
        }
    }
}
