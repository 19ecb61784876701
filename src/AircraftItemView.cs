/*
 * Builds one aircraft tile: Init shows the object, loads the icon named after the aircraft ID from
 * the given atlas, prints the raw ID as the label and binds the click to the tile's index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using System;

public class AircraftItemView : MonoBehaviour
{

    [SerializeField] private UIIndexedButton m_button;
    [SerializeField] private Image m_background;
    [SerializeField] private Image m_image;
    [SerializeField] private Text m_aircraftName;
    [SerializeField]
    UIMonoAnimator[] m_aAnimators;
    public void Init(string aircraftID, SpriteAtlas atlas, Action<int> onClick, int index)
    {
        gameObject.SetActive(true);
        m_image.sprite = atlas.GetSprite(StaticConf.IconName.GetImageName(aircraftID));
        m_aircraftName.text = aircraftID;
        m_button.Init(onClick, index);
    }

    public UIMonoAnimator[] GetAnimators()
    {
        return m_aAnimators;
    }
}
