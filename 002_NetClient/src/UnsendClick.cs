/*
 * Toggles between a speaking indicator and an unsend indicator as the pointer moves over this
 * object. Pointer enter sets isDown, and pointer exit or release clears it. Update applies each
 * change to the Go_Speaking and Go_Unsend children once per transition, using isShow to remember
 * which state is shown.
 */
using UnityEngine;
using UnityEngine.EventSystems;

    public class UnsendClick : MonoBehaviour, IPointerUpHandler , IPointerEnterHandler, IPointerExitHandler
    {
        private bool isDown = false;
        private bool isShow = false;

        private GameObject goSpeaking;
        private GameObject goUnsend;

        /// <summary>
        /// Monobehavior Function
        /// </summary>
        private void Awake()
        {
            goSpeaking = this.transform.Find("Go_Speaking").gameObject;
            goUnsend = this.transform.Find("Go_Unsend").gameObject;
        }

        /// <summary>
        /// Resets to the speaking state. isShow true matches the objects just activated, so Update
        /// changes nothing until the pointer enters.
        /// </summary>
        public void InitInfo()
        {
            isDown = false;

            goSpeaking.SetActive(true);
            goUnsend.SetActive(false);
            isShow = true;
        }

        /// <summary>
        /// Reads the Unsend object directly, so it reflects what Update last applied and can lag
        /// pointer events until the next Update.
        /// </summary>
        public bool GetIsShow()
        {
            return goUnsend.activeSelf;
        }

       
        private void Update()
        {
            if (isDown)
            {
                if (isShow)
                {
                    goSpeaking.SetActive(false);
                    goUnsend.SetActive(true);
                    isShow = false;
                }
            }
            else
            {
                if (!isShow)
                {
                    goSpeaking.SetActive(true);
                    goUnsend.SetActive(false);
                    isShow = true;
                }
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {       
            isDown = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {          
            isDown = false;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isDown = false;
        }
    }
