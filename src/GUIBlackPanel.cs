/*
 * Holds the full-screen black panel's canvas group, shows it instantly on Start, and shows or
 * hides it through Utils.ShowCG, passing on an optional finish action.
 */
using UnityEngine;
using System;

public class GUIBlackPanel : MonoBehaviour
{
    private static GUIBlackPanel instance;
    private CanvasGroup cg;

    void Start()
    {
        instance = this;
        cg = GetComponent<CanvasGroup>();
        Show(true, false);
    }

    public static GUIBlackPanel GetInstance()
    {
        return instance;
    }

    public void Show(bool show, bool withAnim, Action finishAction = null)
    {
        Utils.ShowCG(cg, show, withAnim, true, finishAction); 
    }
}
