/*
 * Turns pointer input on a background image into a direction for the PlayerController.
 * isRightJoystick decides whether the direction feeds movement or attack. Pointer down raises the
 * matching active flag and runs a drag at once. Pointer up clears that flag and recentres the
 * knob.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VirtualJoystick : MonoBehaviour, IDragHandler,IPointerUpHandler, IPointerDownHandler{
    public bool isRightJoystick;

    private Image bgImage;
    private Image joystickImg;
    private PlayerController pController;

    private Vector3 inputVector;

    private void Start()
    {
        bgImage = GetComponent<Image>();
        joystickImg = transform.GetChild(0).GetComponent<Image>();
        pController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 pos;
        if(RectTransformUtility.ScreenPointToLocalPointInRectangle(bgImage.rectTransform, eventData.position, eventData.pressEventCamera, out pos))
        {
            pos.x = pos.x / bgImage.rectTransform.sizeDelta.x;
            pos.y = pos.y / bgImage.rectTransform.sizeDelta.y;

            // This maps the fraction onto the stick range, e.g. 0.5 gives 1 and 0 gives 0.
            inputVector = new Vector3(pos.x * 2, pos.y * 2, 0);
            // The vector is clamped to length 1. For example, (0.8, 0.8) has magnitude 1.13 and
            // becomes about (0.71, 0.71).
            inputVector = (inputVector.magnitude > 1.0f) ? inputVector.normalized : inputVector;

            // The knob moves only horizontally, by at most the background width divided by 2.5
            // either way.
            joystickImg.rectTransform.anchoredPosition = new Vector3(inputVector.x * (bgImage.rectTransform.sizeDelta.x / 2.5f),0);

            if(!isRightJoystick)
                pController.InputMobileVectorMove = new Vector2(Mathf.RoundToInt(inputVector.x), Mathf.RoundToInt(inputVector.y));
            else
                pController.InputMobileVectorAttack = new Vector2(Mathf.RoundToInt(inputVector.x), Mathf.RoundToInt(inputVector.y));
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);

        if(!isRightJoystick)
            pController.isMobileInput = true;
        else
            pController.isAttackMobile = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        inputVector = Vector3.zero;
        joystickImg.rectTransform.anchoredPosition = Vector3.zero;

        if (!isRightJoystick)
            pController.isMobileInput = false;
        else
            pController.isAttackMobile = false;
    }
}
