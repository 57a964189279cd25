/*
 * A store entry that tints its image with the available or unavailable colour and reports clicks
 * to its StoreItemController.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreItem : MonoBehaviour
{
    public Image m_image;
    public StoreItemController m_storeItemController;
    public Color AvailableColor = Color.white;
    public Color UnavailableColor = Color.gray;

    public void Setup(bool isAvailable)
    {
        if(isAvailable)
        {
            m_image.color = AvailableColor;
        }
        else
        {
            m_image.color = UnavailableColor;   
        }
    }

    public void OnClick()
    {
        // Every item reports the same fixed string.
        m_storeItemController.OnItemClicked("asdf");
    }
}
