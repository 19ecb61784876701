/*
 * Control that is itself a single UIWidget: its bounds come from its own widget, and evidence
 * tints that widget from red toward white, restoring the color saved in Awake when it stops.
 */
using UnityEngine;

public class SingleControlManager_Label : SingleControlManager
{

    private UIWidget valueLabel;
    private Color valueLabelOriginalColor;

    public override UIWidget getBoundWidget()
    {
        return GetComponent<UIWidget>();
    }

    protected override void Awake()
    {
        valueLabel = GetComponent<UIWidget>();
        valueLabelOriginalColor = valueLabel.color;
        base.Awake();
    }

    /// <summary>
    /// No child is activated; evidence only recolors the widget.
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
