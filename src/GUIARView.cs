/*
 * Sets up the AR view's overlay buttons for the current scene. It shrinks them for an entry
 * animation, shows the path button only in SantaClausAR and WiseMenAR, adds a scanning bar in
 * CatalogueAR, and hides the black panel. LoadActionsButtons separately wires the share,
 * autofocus, exit and path buttons, sending exit to ControllerCatalogueAR or
 * ControllerARPresentation according to the scene name. Access-point buttons switch to the scene
 * whose id is their name.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIARView : MonoBehaviour
{
    private const string EXIT_BUTTON     = "ExitButton";
    private const string AUTOFOCUS_BUTTON = "AutofocusButton";
    private const string VIEWPATH_BUTTON = "ViewPathButton";
    private const string SHARE_BUTTON    = "ShareButton";
    private const string CANVAS_NAME     = "Canvas";
    private const string SCANNING_BAR    = "GUIScanningBar";

    private static GUIARView instance;

    private Button viewPathButton;

    private Image scanningBar;
    private RectTransform canvasRect;
    private CanvasGroup cgShareButton;

    private Button[] buttonsList;

    void Start()
    {
        instance = this;

        viewPathButton = GameObject.Find(VIEWPATH_BUTTON).GetComponent<Button>();
        cgShareButton = GameObject.Find(SHARE_BUTTON).GetComponent<CanvasGroup>();

        // Deactivating the path button here also keeps it out of buttonsList, because
        // GetComponentsInChildren skips inactive objects by default.
        if (Utils.GetCurrentScene().Equals("CatalogueAR"))
        {
            viewPathButton.gameObject.SetActive(false);
            LoadScanningBar();
        }


        // Every gathered button is shrunk to a near-zero scale. Only CatalogueAR runs
        // PlayButtonsAnims from here, so in other scenes the buttons stay shrunk until it is
        // called elsewhere.
        buttonsList = GetComponentsInChildren<Button>();

        foreach (Button b in buttonsList)
        {
            b.gameObject.transform.localScale = Utils.GetScale(0.0000001f);
        }
        
        CheckShowPathButton();
        LoadAccessPointsButtons();

        GUIBlackPanel.GetInstance().Show(false, false);

        if (Utils.GetCurrentScene().Equals("CatalogueAR"))
        {
            PlayButtonsAnims();
        }
    }

    private void LoadAccessPointsButtons()
    {
        Button[] list = GameObject.Find("GUIAccessOtherPoints").GetComponentsInChildren<Button>();

        foreach (Button b in list)
        {
            // Button names must parse as integer scene ids, and int.Parse throws on any other
            // name. The button for the current scene is hidden, and every other one gets a
            // scene-switch listener.
            if (Utils.GetCurrentScene().Equals(Utils.GetSceneById(int.Parse(b.gameObject.name))))
            {
                b.gameObject.SetActive(false);
            }
            else
            {
                AddListenerButton_AccessPoint(b, int.Parse(b.name));
            }
        }
    }

    public void ShowShareButton(bool show, bool wihtAnim)
    {
        Utils.ShowCG(cgShareButton, show, wihtAnim);
    }

    private void AddListenerButton_AccessPoint(Button b, int idScene)
    {
        b.onClick.AddListener(delegate ()
        {
            // The scene load is passed as the finish action of the black panel's animated Show
            // call.
            GUIBlackPanel.GetInstance().Show(false, true, () =>
            {
                Utils.LoadNextScenByIdFromDate(idScene);
            });
        });
    }

    public void PlayButtonsAnims()
    {
        float timeAnim = 0.3f;
        // Staggered growth: button i starts after i × 0.3 s and takes 0.3 s, so with four buttons
        // the last one starts at 0.9 s and finishes at 1.2 s.
        for (int i = 0; i < buttonsList.Length; i++)
        {
            Go.killAllTweensWithTarget(buttonsList[i].gameObject.transform);
            Go.to(buttonsList[i].gameObject.transform, timeAnim, new GoTweenConfig().setDelay(i*timeAnim).scale(1f, false));
        }
    }

    public void LoadScanningBar()
    {
        GameObject scanningbarGO = GameObject.Find(SCANNING_BAR);

        // A bar already in the scene is left as it is, so repeated calls add no second bar.
        if (scanningbarGO == null)
        {
            scanningbarGO = Instantiate(Resources.Load<GameObject>("Prefabs/GUIScanningBar"));

            if (scanningbarGO != null)
            {
                scanningbarGO.name = SCANNING_BAR;
                scanningbarGO.transform.SetParent(gameObject.transform, false);
                // As the first sibling it is drawn beneath the other children of this object.
                scanningbarGO.transform.SetAsFirstSibling();

                scanningBar = scanningbarGO.GetComponent<Image>();

                canvasRect = GameObject.Find(CANVAS_NAME).GetComponent<RectTransform>();
                RectTransform r = scanningbarGO.GetComponent<RectTransform>();

                // The travel length is the canvas's shorter side.
                float lengthLine = canvasRect.rect.height;
                if (canvasRect.rect.width > canvasRect.rect.height)
                    lengthLine = canvasRect.rect.height;
                else
                    lengthLine = canvasRect.rect.width;

          
                Vector3 newPos = scanningBar.transform.localPosition;
                // The bar starts with its top edge at the top of that length and ping-pongs over 3
                // s to the matching bottom position. For example, with a length of 1080 and a bar
                // height of 20 it moves between y 530 and -530.
                newPos.y = lengthLine / 2 - (r.rect.height/2);
                scanningBar.transform.localPosition = newPos;

                Vector3 finalPos = scanningBar.transform.localPosition;
                finalPos.y = -lengthLine / 2 + (r.rect.height / 2);

                ShowScanningBar(true);
                Go.to(scanningbarGO.transform, 3f, new GoTweenConfig().localPosition(finalPos, false).setIterations(-1, GoLoopType.PingPong));
            }
            else
            {
                Debug.LogWarning("ERROR: Scanningbar is NULL");
            }

        }
    }

    public void ShowScanningBar(bool show)
    {
        // Does nothing before a bar is loaded; only the colour's alpha changes, and the movement
        // tween keeps running.
        if (scanningBar != null)
        {
            Color alpha = scanningBar.color;

            if (show)
            {
                alpha.a = 1;
            }
            else
            {
                alpha.a = 0;
            }

            scanningBar.color = alpha;
        }
    }

    private void CheckShowPathButton()
    {
        // Hidden first, then shown instantly in the two presentation scenes.
        ShowViewPathButton(false, false);

        if (Utils.GetCurrentScene().Equals("SantaClausAR") ||
            Utils.GetCurrentScene().Equals("WiseMenAR"))
        {
            ShowViewPathButton(true, false);
        }
    }

    public void ShowViewPathButton(bool show, bool withAnim)
    {
        Utils.ShowCG(viewPathButton.GetComponent<CanvasGroup>(), show, withAnim); 
    }

    // ------------------------------------------------------------------------- //
    public static GUIARView GetInstance()
    {
        return instance;
    }

    public void LoadActionsButtons()
    {
        Button shareButton = GameObject.Find(SHARE_BUTTON).GetComponent<Button>();
        // The message is built at click time, so it follows the current scene.
        shareButton.onClick.AddListener(delegate () { ShareManager.Share(GetShareMessage()); });

        Button b = GameObject.Find(AUTOFOCUS_BUTTON).GetComponent<Button>();
        b.onClick.AddListener(Utils.AutofocusHandler);

        Button exit = GameObject.Find(EXIT_BUTTON).GetComponent<Button>();

        exit.onClick.AddListener(delegate()
        {
            if (Utils.GetCurrentScene().Equals("CatalogueAR"))
            {
                ControllerCatalogueAR.GetInstance().ExitHandler();
            }
            else
            {
                ControllerARPresentation.GetInstance().ExitHandler();
            }
        });

        if (Utils.GetCurrentScene().Equals("SantaClausAR") ||
            Utils.GetCurrentScene().Equals("WiseMenAR"))
        {
            // Only the presentation scenes wire the path button.
            viewPathButton.onClick.AddListener(ControllerARPresentation.GetInstance().ViewPathHandler);
        }
    }

    private string GetShareMessage()
    {
        switch (Utils.GetCurrentScene())
        {
            case "CatalogueAR": return I18n.GetInstance().Translate("Catalogue_ShareMsg");
            case "WiseMenAR":
            case "SantaClausAR": return I18n.GetInstance().Translate(Utils.ASSETBUNDLE_DOWNLOAD + "_ShareMsg");
            // Scenes not listed get a fixed, untranslated message.
            default: return "<MiteVia RA> Screenshot";
        }
    }

}
