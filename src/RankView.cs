/*
 * Chooses which rank insignia images are visible and which atlas sprites they show for a numeric
 * rank.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

/// <summary>
/// Component in charge of updating ranking stripes and stars image
/// </summary>
public class RankView : MonoBehaviour
{
    #region Inspector

    [SerializeField]
    private Image m_nogradeImg = null;

    [SerializeField]
    private Image m_stripesGradeImg = null;

    [SerializeField]
    private Image m_starsGradeImg = null;

    #endregion

    private const string GRADE_FORMAT = "grado_{0}_{1}";

    public void Init(SpriteAtlas atlas, int rank)
    {
        // Rank 1 shows only the no-grade image.
        if (rank == 1)
        {
            m_stripesGradeImg.enabled = false;
            m_starsGradeImg.enabled = false;
            m_nogradeImg.enabled = true;
        }
        else if (rank < 6)
        {
            m_nogradeImg.enabled = false;
            m_starsGradeImg.enabled = false;
            m_stripesGradeImg.enabled = true;
            // Ranks 2 to 5 map to stripe sprites 1 to 4, e.g. rank 3 loads "grado_0_2".
            m_stripesGradeImg.sprite = atlas.GetSprite( GRADE_FORMAT.Format(0, rank - 1));
        }
        else
        {
            // From rank 6 the stripes stay at "grado_0_4" and a stars sprite counts up from there,
            // e.g. rank 7 adds "grado_2_0".
            m_nogradeImg.enabled = false;
            m_stripesGradeImg.enabled = true;
            m_stripesGradeImg.sprite = atlas.GetSprite(GRADE_FORMAT.Format(0, 4));
            m_starsGradeImg.enabled = true;
            m_starsGradeImg.sprite = atlas.GetSprite(GRADE_FORMAT.Format(rank - 5, 0));
        }
    }
}
