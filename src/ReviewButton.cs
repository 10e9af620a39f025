using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// objectToHide is hidden only while the pointer is held on this element, and releasing shows it
/// again.
/// </summary>
public class ReviewButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public GameObject objectToHide;



    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        objectToHide.gameObject.SetActive(false);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        objectToHide.gameObject.SetActive(true);
    }
}
