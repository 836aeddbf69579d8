/*
 * Drives the AR catalogue's button canvas. It fades the canvas in and out and wires each child
 * button to hide, create or rescale a model through ControllerCatalogueAR. It also remembers the
 * last clicked button, so loading progress and model attributes are routed to that button's
 * GUICatalogueItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIARSurface : MonoBehaviour
{
    private CanvasGroup cgARCanvas;

    private static GUIARSurface instance;

    private Button selectedButton;
    private GUICatalogueItem itemSelected;

    private void Start()
    {
        Debug.LogWarning(">>>>>>> " + gameObject.name);

        // In the editor the language config is loaded here, before the labels are updated.
        if (Application.isEditor)
        {
            Utils.LoadLangConfig();
        }

        instance = this;
        cgARCanvas = GetComponent<CanvasGroup>();
        // The canvas starts hidden and does not take input.
        Show(false, false);
        Utils.UpdteGUILabels();
    }

    public static GUIARSurface GetInstance()
    {
        return instance;
    }

    public void SetLoadingProcess(float value)
    {
        if (selectedButton != null)
        {
            selectedButton.gameObject.GetComponent<GUICatalogueItem>().SetValueLoading(value);
        }
    }

    public void Show(bool show, bool withAnim)
    {
        float alpha = 0f;
        if (show)
            alpha = 1f;

        // Killing first stops an earlier fade's completion callback from overriding this call.
        Go.killAllTweensWithTarget(cgARCanvas);

        if (withAnim)
        {
            // When animated, raycast blocking and interactivity change only at the end of the 0.2
            // s fade, so a canvas that is fading out stays clickable until it is fully
            // transparent.
            Go.to(cgARCanvas, 0.2f, new GoTweenConfig().floatProp("alpha", alpha, false).onComplete((AbstractGoTween tween) =>
            {
                cgARCanvas.blocksRaycasts = cgARCanvas.interactable = show;
            }));
        }
        else
        {
            cgARCanvas.alpha = alpha;
            cgARCanvas.blocksRaycasts = cgARCanvas.interactable = show;
        }
    }

    public void LoadActionsButtons()
    {
        Button[] buttons = GetComponentsInChildren<Button>();
        // Each call adds another listener to every child button.
        foreach (Button b in buttons)
        {
            AddListenerARButton(b);
        }
    }

    private void AddListenerARButton(Button b)
    {
        b.onClick.AddListener(delegate ()
        {
            selectedButton = b;
            itemSelected = b.gameObject.GetComponent<GUICatalogueItem>();

            // A visible model is hidden. Otherwise, a model not yet created for this button's name
            // is created, and an existing one is rescaled from the button. The visible flag flips
            // in every case.
            if (itemSelected.IsVisibleModel())
            {
                ControllerCatalogueAR.GetInstance().HideCurrentModel(b.gameObject);
            }
            else
            {
                if (!ControllerCatalogueAR.GetInstance().CheckGOIsCreated(b.name))
                {
                    ControllerCatalogueAR.GetInstance().HandlerARButton(b.gameObject);
                }
                else
                {
                    ControllerCatalogueAR.GetInstance().ReScaleModelByButtonInfo(b.gameObject);
                }
            }
            itemSelected.SetVisibleModel(!itemSelected.IsVisibleModel());
        });
    }

    public Transform GetAttrsForModel()
    {
        // The model attributes are the selected button's second child, so a button must have been
        // clicked before this is called.
        return selectedButton.gameObject.transform.GetChild(1);
    }

    public string GetSelectedNameButton()
    {
        if (selectedButton != null)
        {
            return selectedButton.name;
        }
        return null;
    }

    public void HideLoadingProcess()
    {
        // Empties the loading bar and switches the item to its hide icon.
        selectedButton.gameObject.GetComponent<GUICatalogueItem>().SetValueLoading(0f);
        selectedButton.GetComponent<GUICatalogueItem>().ShowARHideIcon(false);
    }
}
