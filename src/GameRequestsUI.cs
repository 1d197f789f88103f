/*
 * Request window listing one pooled icon per entry in GameParties.Requests and showing the details
 * of the request last opened. Once a second, Update compares the number of icons with the number
 * of requests; on a mismatch it despawns every icon and spawns them again. The comparison is on
 * counts alone. OpenRequest, called from an icon, stores the request statically and fills in the
 * title, localized message, mood bar and leader portrait before toggling the window.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using I2.Loc;

public class GameRequestsUI : MonoBehaviour
{
    public UIScrollView requestScrollview;
    public UIGrid requestGrid;
    public UILabel requestTitleLabel;
    public UIScrollBar moodBar;
    public UILabel message;
    public ProfileGenerator profileGen;
    static float timer;
    static GameRequestsUI Instance;
    static GamePartyRequest currentRequest;
    public static List<GameRequestItem> requestItems = new List<GameRequestItem>();

    void Awake ()
    {
        Instance = this;
    }

    private void Update ()
    {
        // Update every second
        if ( timer + 1 < Time.realtimeSinceStartup )
        {
            timer = Time.realtimeSinceStartup;
            CheckRequests();
        }
    }

    public void GoTo ()
    {
        if ( currentRequest == null )
        {
            return;
        }
        CameraController.GoTo ( currentRequest.fromParty.mainEntity.CachedTransform.position );
        GUIWindows.Instance.TogglePartyRequests ( true );
    }

    public void CloseWindow ()
    {
        GUIWindows.Instance.TogglePartyRequests ( true );
    }

    public static void Reset ()
    {
        // Only forgets the open request; icons stay until the next count check.
        currentRequest = null;
    }

    public static void OpenRequest ( GamePartyRequest request )
    {
        currentRequest = request;
        // Goes through the static Instance, so a window must have woken first; icons are synced
        // before the details are shown.
        Instance.CheckRequests();
        Instance.requestTitleLabel.text = request.fromParty.partyName;
        Instance.message.text = ScriptLocalization.Get ( request.message );
        Instance.moodBar.value = request.fromParty.Mood;
        Instance.profileGen.SetHuman ( request.fromParty.Leader );
        GUIWindows.Instance.TogglePartyRequests ( false );
    }

    void CheckRequests ()
    {
        if ( requestItems.Count != GameParties.Requests.Count )
        {
            RemoveRequests();
            AddRequests();
        }
    }

    void AddRequests ()
    {
        // Null requests and requests without a party are pruned from the shared list itself, not
        // just skipped here.
        GameParties.Requests.RemoveAll ( x => x == null || x.fromParty == null );        
        foreach ( GamePartyRequest r in GameParties.Requests )
        {
            if ( r == null || r.fromParty == null )
            {
                continue;
            }
            Transform trans;
            // Gang parties use the gang icon prefab; all others use the other prefab.
            if ( r.fromParty.type == GamePartyType.Gang )
            {
                trans = PoolManager.Pools["Gui"].Spawn ( "GangRequest" , requestGrid.transform );
            }
            else
            {
                trans = PoolManager.Pools["Gui"].Spawn ( "IndianRequest" , requestGrid.transform );                
            }
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
            GameRequestItem item = trans.GetComponent<GameRequestItem> ();
            item.SetRequest ( r );
            requestItems.Add ( item );
        }
        // The grid is laid out right away so positions can be rounded straight after.
        requestGrid.Reposition();
        GameUtils.VectorUtils.Round ( requestGrid.transform );
        foreach ( GameRequestItem item in requestItems )
        {
            GameUtils.VectorUtils.Round ( item.transform );
        }
    }

    void RemoveRequests ()
    {
        foreach ( GameRequestItem item in requestItems )
        {
            PoolManager.Pools["Gui"].Despawn ( item.transform );
        }
        requestItems.Clear();
    }

    void RemoveRequestIcon ( GamePartyRequest request )
    {
        foreach ( GameRequestItem item in requestItems )
        {
            if ( item.request == request )
            {
                PoolManager.Pools["Gui"].Despawn ( item.transform );
                requestItems.Remove ( item );
                // Stops right after removing, so the foreach never continues over the changed
                // list.
                break;
            }
        }
    }
}
