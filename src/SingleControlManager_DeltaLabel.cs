/*
 * Control whose evidence recolors a child named Value instead of activating a named child: the
 * pulse tints it from red toward white, and stopping restores the color saved in Awake.
 */
using UnityEngine;

public class SingleControlManager_DeltaLabel : SingleControlManager
{

    private UIWidget valueLabel;
    private Color valueLabelOriginalColor;

    protected override void Awake()
    {
        valueLabel = transform.Find("Value").GetComponent<UIWidget>();
        valueLabelOriginalColor = valueLabel.color;
        base.Awake();
    }

    /// <summary>
    /// No child is activated; the verb only starts the pulse.
    /// </summary>
    protected override void showEvidenceVerb(string verb)
    {

    }

    public override void setEvidence(float evidence, string verb)
    {
        Color c = new Color(1, evidence, evidence, 1);
        valueLabel.color = c;
    }

    protected override void hideEvidenceVerb(string verb)
    {
        valueLabel.color = valueLabelOriginalColor;
    }

}
