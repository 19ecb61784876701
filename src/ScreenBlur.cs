/*
 * Blur pass that uses the level's active camera as its source and stores the blurred result in
 * Master.blurTexture.
 */
using UnityEngine;

public class ScreenBlur : ScreenBlurBase
{

    protected override void InitCamera()
    {
        sourceCamera = Level.ActiveLevel.getActiveCamera();        
    }

    protected override void DoAtEnd()
    {
        Master.blurTexture = this.GetBlurredTexture();
        base.DoAtEnd();
    }
}
