/*
 * Lists the aircraft tied to one rank, spreading item views built from a prefab over several row
 * containers and tinting the block when the rank is locked. InitWith rebuilds the whole list after
 * destroying the previous items. Refresh keeps the items and only updates them and the lock state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class AircraftsForRankView : MonoBehaviour {
    [SerializeField] TextLocalized m_titleText;
    [SerializeField] TextLocalized m_descText;
    [SerializeField] Transform[] m_airplanesContainerRowsTransf;
    [SerializeField] GameObject m_lockedObj;
    [SerializeField] Image[] m_imgsToChangeWhenLocked;
    [SerializeField] RankView m_rankView;

    private const string NAME_PREFIX = "Airplanes";
    private List<AirplaneLicensesItemView> m_airplaneLicensesViews = new List<AirplaneLicensesItemView>();

    public void InitWith(int rank, bool locked, SpriteAtlas atlas, string title, string desc, Action<string> onAirplaneClick, Timer timer, GameObject airplaneViewPrefab, List<AirplaneData> airplanes)
    {
        m_titleText.SetText(title);
        m_descText.SetText(desc);
        // Clears items from any earlier InitWith, so calling it again does not stack duplicates.
        Dispose();
        for(int i = 0; i < airplanes.Count; ++i)
        {
            // Rows are filled round-robin, so 2 rows and 5 aircraft put items in rows 0, 1, 0, 1,
            // 0. The rows array must not be empty, or the modulo throws.
            GameObject infoItemCopyGO = GameObject.Instantiate(airplaneViewPrefab, m_airplanesContainerRowsTransf[i % m_airplanesContainerRowsTransf.Length], false);
            AirplaneLicensesItemView infoItemCopyView = infoItemCopyGO.GetComponent<AirplaneLicensesItemView>();
            infoItemCopyView.Init(NAME_PREFIX, atlas, onAirplaneClick, timer, airplanes[i].AirplaneID);
            m_airplaneLicensesViews.Add(infoItemCopyView);
            infoItemCopyGO.SetActive(true);
        }
        SetLocked(locked);
        m_rankView.Init(atlas, rank);
    }

    public void Refresh(bool locked)
    {
        for(int i = 0; i < m_airplaneLicensesViews.Count; ++i)
        {
            m_airplaneLicensesViews[i].Refresh();
        }
        SetLocked(locked);
    }

    private void Dispose()
    {
        for (int i = 0; i < m_airplaneLicensesViews.Count; ++i)
        {
            GameObject.Destroy(m_airplaneLicensesViews[i].gameObject);
        }
        // Destroy only takes effect at the end of the frame, but the list is emptied at once so
        // that only new items are tracked.
        m_airplaneLicensesViews.Clear();
    }

    private void SetLocked(bool locked)
    {
        m_lockedObj.SetActive(locked);
        for (int i = 0; i < m_imgsToChangeWhenLocked.Length; ++i)
        {
            m_imgsToChangeWhenLocked[i].color = StaticConf.ConstColor.GetColorFromRankingState(locked);
        }
    }
}
