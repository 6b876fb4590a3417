/*
 * Plays the Button Click sound through the AudioManager each time the pointer enters this UI
 * element; pointer exit does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonEnter : MonoBehaviour, IPointerEnterHandler , IPointerExitHandler
{
    private AudioManager am;

    private void Start()
    {
        am = FindObjectOfType<AudioManager>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        am.Play("Button Click");
    }
}
