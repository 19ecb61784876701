/*
 * Asset holding the menu one-shot audio clips, which are assigned in the inspector and exposed
 * through read-only properties. AudioManager hands it out through its audioReferences property.
 */
using UnityEngine;

/// <summary>
/// Lets an instance be created from the editor's asset creation menu under
/// CreateAsset/AudioReferences.
/// </summary>
[CreateAssetMenu(menuName = "CreateAsset/AudioReferences", fileName = "AudioReferences")]
public class AudioReferences : ScriptableObject
{
    [Header("OneShot Clips: MENU")]
    [SerializeField] private AudioClip m_buttonClick;
    [SerializeField] private AudioClip m_ingameButtonClick;
    [SerializeField] private AudioClip m_levelup;
    [SerializeField] private AudioClip m_money;
    [SerializeField] private AudioClip m_premiumCollect;
    [SerializeField] private AudioClip m_swoosh;
    [SerializeField] private AudioClip m_slide;

    public AudioClip buttonClick { get { return m_buttonClick; } }
    public AudioClip ingameButtonClick { get { return m_ingameButtonClick; } }
    public AudioClip money { get { return m_money; } }
    public AudioClip levelup { get { return m_levelup; } }
    public AudioClip premiumCollect { get { return m_premiumCollect; } }
    public AudioClip swoosh { get { return m_swoosh; } }
    public AudioClip slide { get { return m_slide; } }
}
