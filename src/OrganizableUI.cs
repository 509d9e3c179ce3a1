/*
 * A component that raises its object above its siblings whenever it is enabled, plus plain
 * serializable holders that describe a modal panel's text, icon and up to four titled buttons.
 */
using UnityEngine;
using System;

public class BringToFront : MonoBehaviour
{
    void OnEnable()
    {
        transform.SetAsLastSibling();
    }
}

[Serializable]
public class EventButtonDetails
{
    public string buttonTitle;
    public UnityEngine.Events.UnityAction action;
}

public class EventSliderDetails
{
}

[Serializable]
public class ModalPanelDetails
{
    public string question;
    public string subQuestion;
    public Sprite iconImage;
    public EventButtonDetails button1Details;
    public EventButtonDetails button2Details;
    public EventButtonDetails button3Details;
    public EventButtonDetails button4Details;
    public EventSliderDetails sliderDetails;
}
