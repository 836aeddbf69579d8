/*
 * Holds per-button catalogue state: a flag that GUIARSurface toggles when the button's model is
 * shown or hidden, and a loading bar in the first child whose fill shows progress. It also loads
 * two icons from Resources, which ShowARHideIcon swaps onto the button's image.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUICatalogueItem : MonoBehaviour
{
    private const string AR_ICON = "RAicon";
    private const string HIDE_ICON = "HideIcon";

    private bool visibleModel;
    private Sprite arIcon;
    private Sprite hideIcon;
    private Image loadingBar;
    private Image mainImage;


    private const string LOADING_BAR = "LoadingBar";

    void Start()
    {
        LoadComponents();
    }

    private void LoadComponents()
    {
        visibleModel = false;

        mainImage = GetComponent<Image>();
        // The loading bar must be the first child, because GUIARSurface reads model attributes
        // from the second.
        loadingBar = gameObject.transform.GetChild(0).GetComponent<Image>();

        arIcon = Resources.Load<Sprite>("Images/GUI/RAicon");
        hideIcon = Resources.Load<Sprite>("Images/GUI/HideIcon");
    }

    public void SetValueLoading(float value)
    {
        loadingBar.fillAmount = value;
    }

    public bool IsVisibleModel()
    {
        return visibleModel;
    }

    public void SetVisibleModel(bool value)
    {
        visibleModel = value;
    }

    public void ShowARHideIcon(bool arHideIcon)
    {
        if (mainImage != null)
        {
            // true shows the AR icon and false shows the hide icon; nothing happens if the object
            // has no Image.
            if (arHideIcon)
            {
                mainImage.overrideSprite = arIcon;
            }
            else
            {
                mainImage.overrideSprite = hideIcon;
            }
        }
    }
}
