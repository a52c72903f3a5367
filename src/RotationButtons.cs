/*
 * Shows rotation buttons while a brick is held, from Picker's pickup event until its drop or snap
 * event. Each frame it reads the position of the finger that picked the brick up, falling back to
 * the mouse. It then shows only the button on the opposite half of the screen, or both when
 * showBoth is set.
 */
using UnityEngine;
using BuildingSystem;

public class RotationButtons : MonoBehaviour
{
    public GameObject rotationButtonLeft;
    public GameObject rotationButtonRight;

    public bool showBoth;
    bool showRotationButton;

    Vector2 normalizedTouchPosition;

    int fingerID;

    private void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so a disabled component gets no picker
        // events.
        Picker.OnBrickPickedup += OnBrickPickup;
        Picker.OnBrickDropped += OnBrickDropped;
        Picker.OnBrickSnapped += OnBrickDropped;
    }
    private void OnDisable()
    {
        Picker.OnBrickPickedup -= OnBrickPickup;
        Picker.OnBrickDropped -= OnBrickDropped;
        Picker.OnBrickSnapped -= OnBrickDropped;
    }
    private void Update()
    {
        //get the latest position of the released touch
        Vector3 inputPos = Input.mousePosition;
        if (Input.touchCount > 0)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.fingerId == fingerID)
                    inputPos = touch.position;
            }
        }
        normalizedTouchPosition = new Vector2(inputPos.x / Screen.width, inputPos.y / Screen.height);

        ShowRotationButton();
    }


    void ShowRotationButton()
    {
        // When the option is saved as off, the buttons are left exactly as they are.
        if (PlayerPrefs.GetInt("RotationButtonOff") == 1)
        {
            return;
        }
        if (!showRotationButton)
        {
            rotationButtonLeft.SetActive(false);
            rotationButtonRight.SetActive(false);
            return;
        }
        if (showBoth)
        {
            rotationButtonLeft.SetActive(true);
            rotationButtonRight.SetActive(true);
            return;
        }
        // A touch in the left half, such as x = 0.3, shows only the right button.
        if (normalizedTouchPosition.x < 0.5)
        {
            rotationButtonLeft.SetActive(false);
            rotationButtonRight.SetActive(true);
        }
        else
        {
            rotationButtonLeft.SetActive(true);
            rotationButtonRight.SetActive(false);
        }

    }

    void OnBrickPickup(Brick brick)
    {
        // Remembers the first touch so that Update follows that finger.
        if (Input.touchCount > 0)
            fingerID = Input.touches[0].fingerId;
        showRotationButton = true;
    }

    void OnBrickDropped(Brick brick)
    {
        showRotationButton = false;
    }
}
