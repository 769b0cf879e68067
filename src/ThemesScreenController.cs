/*
 * Themes menu that refreshes the store on enable and returns to the title screen after popping
 * out.
 */
using UnityEngine;

public class ThemesScreenController : MenuController
{
    protected override void OnEnable()
    {
        base.OnEnable();

        MonoSingleton<StoreController>.Instance.UpdateStore();
    }

    public void ButtonBack()
    {
        Disable(() =>
        {
            MonoSingleton<CanvasController>.Instance.TransitionToTitleScreen();
        });
    }

}
