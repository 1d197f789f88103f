/*
 * Drives the transport-route panel: it keeps the list of TransportRoute models and three pooled UI
 * lists in step with them, namely route items, the trading-post items of the selected route, and
 * that route's wagon items. Awake stores the scene component in the static Instance, and nearly
 * every static method reaches its state through it, so Awake must run before those calls.
 * Selecting a route rebuilds the post and wagon lists from that route's model. Each add or remove
 * changes the model and the UI, then renumbers items and moves map markers through MapController.
 * Info labels appear when a list is empty.
 */
using GameUtils;
using PathologicalGames;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TransportRoutes : MonoBehaviour
{
    public TransportRoutes()
    {
    }

    /// <summary>
    /// Publishes this component as the shared instance; a later Awake on another instance would
    /// replace it.
    /// </summary>
    private void Awake()
    {
        TransportRoutes.Instance = this;
    }

    /// <summary>
    /// Yields the route of the selected route item, or null when nothing is selected.
    /// </summary>
    public static TransportRoute CurrentRoute
    {
        get
        {
            if (TransportRoutes.Instance.selectedRouteItem == null)
            {
                return null;
            }
            return TransportRoutes.Instance.selectedRouteItem.route;
        }
        set
        {
            // Assigning null clears the selection.
            if (value == null)
            {
                TransportRoutes.Instance.selectedRouteItem = null;
                return;
            }
        }
    }

    /// <summary>
    /// Removes every post that refers to the given trading post, from every route. RemovePost is
    /// called once for each matching entry, so a trading post listed twice on one route is removed
    /// twice. UI post items are not touched here.
    /// </summary>
    public static void RemoveTradingPostFromRoutes(Tradingpost post)
    {
        for (int i = 0; i < TransportRoutes.Instance.routes.Count; i++)
        {
            // Posts are iterated over a copy because RemovePost may change the route's own list
            // while the loop runs.
            List<TransportRoutePost> postsCopy = new List<TransportRoutePost>(TransportRoutes.Instance.routes[i].posts);
            for (int j = 0; j < postsCopy.Count; j++)
            {
                if (postsCopy[j].tradingPost == post)
                {
                    TransportRoutes.Instance.routes[i].RemovePost(postsCopy[j]);
                }
            }
        }
    }

    /// <summary>
    /// Snaps the post list widgets to whole pixels. Start hooks it to the scroll events so items
    /// stay sharp after scrolling.
    /// </summary>
    public void MakePostsPixelPerfect()
    {
        NGUITools.MakePixelPerfect(this.postsScrollView.transform);
    }

    private void Start()
    {
        // Every way the post list can move ends in a pixel snap: the view stopping, a drag ending,
        // momentum movement, and a drag on the scrollbar.
        this.postsScrollView.onStoppedMoving += new UIScrollView.OnDragNotification(this.MakePostsPixelPerfect);
        this.postsScrollView.onDragFinished += new UIScrollView.OnDragNotification(this.MakePostsPixelPerfect);
        this.postsScrollView.onMomentumMove += new UIScrollView.OnDragNotification(this.MakePostsPixelPerfect);
        this.postsScrollbar.onDragFinished += new UIProgressBar.OnDragFinished(this.MakePostsPixelPerfect);
    }

    private void Update()
    {
        // While the component is enabled, each route and wagon item transform is passed through
        // VectorUtils.Round on every frame.
        if (base.enabled)
        {
            using (List<RouteItem>.Enumerator enumerator = this.routeItems.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    RouteItem routeItem = enumerator.Current;
                    VectorUtils.Round(routeItem.transform);
                }
            }
            using (List<WagonItem>.Enumerator enumerator = this.wagonItems.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    WagonItem wagonItem = enumerator.Current;
                    VectorUtils.Round(wagonItem.transform);
                }
            }
        }
    }

    /// <summary>
    /// Only adds items for the routes and never clears them. A caller that already shows route
    /// items must call Reset first, or each route gets a second item.
    /// </summary>
    public void Refresh()
    {
        this.LoadRoutes();
    }

    /// <summary>
    /// Clears the route items and the selection but keeps the route models, so a later Refresh can
    /// rebuild the list. Post and wagon items are left as they are.
    /// </summary>
    public void Reset()
    {
        this.RemoveRouteItems();
        this.selectedRouteItem = null;
    }

    /// <summary>
    /// Full teardown of all three UI lists and of the route models. Returns quietly when no
    /// instance exists yet.
    /// </summary>
    public static void ResetAll()
    {
        if (TransportRoutes.Instance == null)
        {
            return;
        }
        TransportRoutes.Instance.RemoveRouteItems();
        TransportRoutes.Instance.routes.Clear();
        TransportRoutes.Instance.selectedRouteItem = null;
        TransportRoutes.Instance.RemoveWagonItems();
        TransportRoutes.Instance.RemoveTradingPostItems();
    }

    /// <summary>
    /// Builds every item deselected, then selects the first one through its own SelectRoute. With
    /// no routes nothing is selected, and CheckInfoLabel shows the route hint.
    /// </summary>
    private void LoadRoutes()
    {
        for (int i = 0; i < this.routes.Count; i++)
        {
            this.AddRouteItem(this.routes[i], true).DeSelectRoute();
        }
        if (this.routeItems.Count > 0)
        {
            this.routeItems[0].SelectRoute();
        }
        this.CheckInfoLabel();
    }

    /// <summary>
    /// Names the route by its 1-based position at creation: with two routes the new one is "Route
    /// #3". After a removal a name can repeat, because the count drops. The new item is selected at
    /// once, since fromLoading is false.
    /// </summary>
    public void AddRoute()
    {
        TransportRoute route = new TransportRoute();
        route.routeName = "Route #" + (this.routes.Count + 1).ToString();
        this.routes.Add(route);
        this.AddRouteItem(route, false);
    }

    /// <summary>
    /// Appends the trading post to the selected route and does nothing when no route is selected.
    /// </summary>
    public static void AddTradingPost(Tradingpost post)
    {
        if (TransportRoutes.Instance.selectedRouteItem == null)
        {
            return;
        }
        // A post equal to the last item in the list is ignored, so a trading post cannot directly
        // follow itself. It may still appear again later in the route.
        if (TransportRoutes.Instance.postItems.Count != 0 && TransportRoutes.Instance.postItems[TransportRoutes.Instance.postItems.Count - 1].routePost.tradingPost == post)
        {
            return;
        }
        TransportRoutePost routePost = TransportRoutes.Instance.selectedRouteItem.route.AddPost(post);
        TransportRoutes.Instance.AddTradingPostItem(routePost, false);
        // Markers, numbering and the pixel snap are refreshed after the item exists, so the new
        // post is included in all three.
        MapController.RepositionMarkers(TransportRoutes.Instance.selectedRouteItem);
        TransportRoutes.Instance.RepositionPosts();
        TransportRoutes.Instance.MakePostsPixelPerfect();
        GameTooltip.Hide(true);
    }

    /// <summary>
    /// A wagon belongs to at most one route: it is rejected when any route already holds it, and
    /// also when no route is selected.
    /// </summary>
    public static void AddWagonToRoute(TransportWagon wagon)
    {
        if (TransportRoutes.Instance.selectedRouteItem == null)
        {
            return;
        }
        if (TransportRoutes.GetTransportRouteByWagon(wagon) != null)
        {
            return;
        }
        if (TransportRoutes.Instance.selectedRouteItem.route.wagons.Contains(wagon))
        {
            return;
        }
        // The model gets the wagon before StartRoute is called and before the item is shown and
        // renumbered.
        TransportRoutes.Instance.selectedRouteItem.route.AddWagon(wagon);
        wagon.StartRoute();
        TransportRoutes.Instance.AddWagonItem(wagon, false);
        MapController.RepositionMarkers(TransportRoutes.Instance.selectedRouteItem);
        TransportRoutes.Instance.RepositionWagons();
    }

    /// <summary>
    /// Works on the selected route only. The wagon is removed from that route's model, so the item
    /// passed in should belong to it.
    /// </summary>
    public static void RemoveWagonFromRoute(WagonItem wagonItem)
    {
        if (TransportRoutes.Instance.selectedRouteItem == null)
        {
            return;
        }
        wagonItem.wagon.StopRoute();
        TransportRoutes.Instance.RemoveWagonItem(wagonItem);
        TransportRoutes.Instance.selectedRouteItem.route.RemoveWagon(wagonItem.wagon);
        MapController.RepositionMarkers(TransportRoutes.Instance.selectedRouteItem);
        TransportRoutes.Instance.RepositionWagons();
    }

    public static void RepositionMapMarkers()
    {
        if (TransportRoutes.Instance.selectedRouteItem == null)
        {
            return;
        }
        MapController.RepositionMarkers(TransportRoutes.Instance.selectedRouteItem);
    }

    /// <summary>
    /// Deselects the previous item unless it is the same one, then rebuilds the post and wagon
    /// lists from the new route. Selecting the current item again still rebuilds both lists.
    /// </summary>
    public static void SelectRoute(RouteItem item)
    {
        if (TransportRoutes.Instance.selectedRouteItem != null && item != TransportRoutes.Instance.selectedRouteItem)
        {
            TransportRoutes.Instance.selectedRouteItem.DeSelectRoute();
        }
        TransportRoutes.Instance.selectedRouteItem = item;
        TransportRoutes.Instance.RemoveTradingPostItems();
        TransportRoutes.Instance.LoadTradingPosts(item.route);
        TransportRoutes.Instance.RemoveWagonItems();
        TransportRoutes.Instance.LoadWagons(item.route);
        GameTooltip.Hide(false);
        GameTooltip.Hide(true);
    }

    /// <summary>
    /// When the route is the current one, its post items are removed through RemoveTradingPosts,
    /// which also takes each post out of the route model, and its wagon items are cleared.
    /// </summary>
    public static void RemoveRoute(TransportRoute route)
    {
        RouteItem routeItem = TransportRoutes.FindRouteItemByRoute(route);
        if (TransportRoutes.CurrentRoute != null && TransportRoutes.CurrentRoute == route)
        {
            TransportRoutes.Instance.RemoveTradingPosts();
            TransportRoutes.Instance.RemoveWagonItems();
        }
        TransportRoutes.Instance.RemoveRouteItem(routeItem);
        // selectedRouteItem still points at the removed item here. When other items remain, the
        // last of them becomes selected.
        if (TransportRoutes.Instance.selectedRouteItem == routeItem && TransportRoutes.Instance.routeItems.Count > 0)
        {
            TransportRoutes.Instance.routeItems[TransportRoutes.Instance.routeItems.Count - 1].SelectRoute();
        }
        // The route model is dropped only after the UI has moved on to another route.
        TransportRoutes.Instance.routes.Remove(route);
        // With no routes left the selection is cleared, so CurrentRoute returns null.
        if (TransportRoutes.Instance.routes.Count == 0)
        {
            TransportRoutes.Instance.selectedRouteItem = null;
        }
        TransportRoutes.Instance.CheckInfoLabel();
    }

    /// <summary>
    /// Returns every post of the given route that uses this trading post, in route order. Other
    /// routes are scanned but never match. An empty list means the trading post is not on that
    /// route.
    /// </summary>
    public static List<TransportRoutePost> FindRoutePostsByTradingPost(TransportRoute route, Tradingpost post)
    {
        List<TransportRoutePost> routePosts = new List<TransportRoutePost>();
        for (int i = 0; i < TransportRoutes.Instance.routes.Count; i++)
        {
            for (int j = 0; j < TransportRoutes.Instance.routes[i].posts.Count; j++)
            {
                if (TransportRoutes.Instance.routes[i] == route && TransportRoutes.Instance.routes[i].posts[j].tradingPost == post)
                {
                    routePosts.Add(TransportRoutes.Instance.routes[i].posts[j]);
                }
            }
        }
        return routePosts;
    }

    /// <summary>
    /// Returns the first transport resource, across all routes and all of their posts at this
    /// trading post, whose storageSlotIdx equals slotIdx, or null. When several routes stop at the
    /// same trading post, the route earliest in the list wins.
    /// </summary>
    public static GameTransportResource FindTransportResourceBySlotIdx(Tradingpost post, int slotIdx)
    {
        for (int i = 0; i < TransportRoutes.Instance.routes.Count; i++)
        {
            for (int j = 0; j < TransportRoutes.Instance.routes[i].posts.Count; j++)
            {
                if (TransportRoutes.Instance.routes[i].posts[j].tradingPost == post)
                {
                    for (int k = 0; k < TransportRoutes.Instance.routes[i].posts[j].transportResources.Count; k++)
                    {
                        if (TransportRoutes.Instance.routes[i].posts[j].transportResources[k].storageSlotIdx == slotIdx)
                        {
                            return TransportRoutes.Instance.routes[i].posts[j].transportResources[k];
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Linear search that returns the first route whose wagons contain the wagon, or null.
    /// </summary>
    public static TransportRoute GetTransportRouteByWagon(TransportWagon wagon)
    {
        for (int i = 0; i < TransportRoutes.Instance.routes.Count; i++)
        {
            if (TransportRoutes.Instance.routes[i].wagons.Contains(wagon))
            {
                return TransportRoutes.Instance.routes[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Removes the post items and also their posts from the route model, through the public
    /// RemoveTradingPost. It works on a copy because each call removes the item from postItems.
    /// </summary>
    private void RemoveTradingPosts()
    {
        List<TradingPostItem> items = new List<TradingPostItem>(this.postItems);
        for (int i = 0; i < items.Count; i++)
        {
            TransportRoutes.RemoveTradingPost(items[i]);
        }
        this.postItems.Clear();
    }

    /// <summary>
    /// Removes only the UI items and leaves the route's posts in the model. SelectRoute relies on
    /// this when switching routes.
    /// </summary>
    private void RemoveTradingPostItems()
    {
        List<TradingPostItem> items = new List<TradingPostItem>(this.postItems);
        for (int i = 0; i < items.Count; i++)
        {
            this.RemoveTradingPostItem(items[i]);
        }
        this.postItems.Clear();
    }

    /// <summary>
    /// Removes the item and its post from the route that owns it, then repositions markers and
    /// renumbers. It needs a selected route item, because RepositionPosts reads the selected route.
    /// </summary>
    public static void RemoveTradingPost(TradingPostItem item)
    {
        TransportRoutes.Instance.RemoveTradingPostItem(item);
        TransportRoutes.Instance.postItems.Remove(item);
        item.routePost.route.RemovePost(item.routePost);
        MapController.RepositionMarkers(TransportRoutes.Instance.selectedRouteItem);
        TransportRoutes.Instance.RepositionPosts();
    }

    public static RouteItem FindRouteItemByRoute(TransportRoute route)
    {
        for (int i = 0; i < TransportRoutes.Instance.routeItems.Count; i++)
        {
            if (TransportRoutes.Instance.routeItems[i].route == route)
            {
                return TransportRoutes.Instance.routeItems[i];
            }
        }
        return null;
    }

    private void AddRouteItems()
    {
        for (int i = 0; i < this.routes.Count; i++)
        {
            this.AddRouteItem(this.routes[i], false);
        }
    }

    /// <summary>
    /// Spawns a pooled slot under the grid and resets its scale and position, so the grid lays it
    /// out from a clean state.
    /// </summary>
    private RouteItem AddRouteItem(TransportRoute route, bool fromLoading = false)
    {
        Transform slot = PoolManager.Pools["Gui"].Spawn("RouteItemSlot", this.routeGrid.transform);
        slot.localScale = Vector3.one;
        slot.localPosition = Vector3.zero;
        RouteItem routeItem = slot.GetComponent<RouteItem>();
        routeItem.SetRoute(route);
        this.routeItems.Add(routeItem);
        // While loading, the caller decides the selection; a route added by the user is selected
        // at once.
        if (!fromLoading)
        {
            routeItem.SelectRoute();
        }
        this.routeGrid.Reposition();
        // The scrollbar jumps to the end above five items and to the start otherwise, while wheel
        // scrolling turns on above four. With 5 items the bar sits at 0 but the wheel is 1; with 6
        // both are 1.
        if (this.routeItems.Count > 5)
        {
            this.routeScrollbar.value = 1f;
        }
        else
        {
            this.routeScrollbar.value = 0f;
        }
        if (this.routeItems.Count > 4)
        {
            this.routeScrollView.scrollWheelFactor = 1f;
        }
        else
        {
            this.routeScrollView.scrollWheelFactor = 0f;
        }
        NGUITools.MakePixelPerfect(this.routeGrid.transform);
        this.CheckInfoLabel();
        return routeItem;
    }

    private void RemoveRouteItems()
    {
        List<RouteItem> items = new List<RouteItem>(this.routeItems);
        for (int i = 0; i < items.Count; i++)
        {
            this.RemoveRouteItem(items[i]);
        }
        this.routeItems.Clear();
    }

    /// <summary>
    /// Returns the item to the pool and repositions the grid. Each remaining item is then set
    /// inactive and active again, which makes Unity run its OnDisable and OnEnable.
    /// </summary>
    private void RemoveRouteItem(RouteItem item)
    {
        PoolManager.Pools["Gui"].Despawn(item.transform, string.Empty, true, true);
        this.routeItems.Remove(item);
        this.routeGrid.Reposition();
        for (int i = 0; i < this.routeItems.Count; i++)
        {
            this.routeItems[i].gameObject.SetActive(false);
            this.routeItems[i].gameObject.SetActive(true);
        }
        if (this.routeItems.Count > 4)
        {
            this.routeScrollView.scrollWheelFactor = 1f;
        }
        else
        {
            this.routeScrollView.scrollWheelFactor = 0f;
        }
        this.CheckInfoLabel();
        NGUITools.MakePixelPerfect(this.routeGrid.transform);
    }

    /// <summary>
    /// Drops the route's posts whose trading post is null, then builds items for the rest, in route
    /// order.
    /// </summary>
    private void LoadTradingPosts(TransportRoute route)
    {
        // postsToRemove is a reused field, cleared first. Null posts are collected before any
        // removal, so route.posts is not changed while it is scanned.
        this.postsToRemove.Clear();
        for (int i = 0; i < route.posts.Count; i++)
        {
            if (route.posts[i].tradingPost == null)
            {
                this.postsToRemove.Add(route.posts[i]);
            }
        }
        foreach (TransportRoutePost routePost in this.postsToRemove)
        {
            routePost.route.RemovePost(routePost);
        }
        for (int k = 0; k < route.posts.Count; k++)
        {
            if (!(route.posts[k].tradingPost == null))
            {
                this.AddTradingPostItem(route.posts[k], true);
            }
        }
        this.CheckInfoLabel();
        MapController.RepositionMarkers(TransportRoutes.Instance.selectedRouteItem);
        TransportRoutes.Instance.RepositionPosts();
    }

    /// <summary>
    /// Shows an item for each of the route's wagons, then refreshes info labels, markers and the
    /// numbering of both wagons and posts.
    /// </summary>
    private void LoadWagons(TransportRoute route)
    {
        for (int i = 0; i < route.wagons.Count; i++)
        {
            this.AddWagonItem(route.wagons[i], true);
        }
        this.CheckInfoLabel();
        MapController.RepositionMarkers(TransportRoutes.Instance.selectedRouteItem);
        TransportRoutes.Instance.RepositionWagons();
        TransportRoutes.Instance.RepositionPosts();
    }

    /// <summary>
    /// Uses the same scroll thresholds as route items. It hides the wagon hint directly, since a
    /// wagon now exists.
    /// </summary>
    private WagonItem AddWagonItem(TransportWagon wagon, bool fromLoading = false)
    {
        Transform slot = PoolManager.Pools["Gui"].Spawn("WagonItemSlot", this.wagonsGrid.transform);
        slot.localScale = Vector3.one;
        slot.localPosition = Vector3.zero;
        WagonItem wagonItem = slot.GetComponent<WagonItem>();
        wagonItem.wagon = wagon;
        this.wagonItems.Add(wagonItem);
        this.wagonsGrid.Reposition();
        if (this.wagonItems.Count > 5)
        {
            this.wagonsScrollbar.value = 1f;
        }
        else
        {
            this.wagonsScrollbar.value = 0f;
        }
        if (this.wagonItems.Count > 4)
        {
            this.wagonsScrollView.scrollWheelFactor = 1f;
        }
        else
        {
            this.wagonsScrollView.scrollWheelFactor = 0f;
        }
        NGUITools.MakePixelPerfect(this.wagonsGrid.transform);
        this.wagonsInfo.SetActive(false);
        return wagonItem;
    }

    private void RemoveWagonItems()
    {
        List<WagonItem> items = new List<WagonItem>(this.wagonItems);
        for (int i = 0; i < items.Count; i++)
        {
            this.RemoveWagonItem(items[i]);
        }
        this.wagonItems.Clear();
    }

    /// <summary>
    /// Mirrors RemoveRouteItem for the wagon grid, including the off-and-on toggle of the remaining
    /// items.
    /// </summary>
    private void RemoveWagonItem(WagonItem item)
    {
        PoolManager.Pools["Gui"].Despawn(item.transform, string.Empty, true, true);
        this.wagonItems.Remove(item);
        this.wagonsGrid.Reposition();
        for (int i = 0; i < this.wagonItems.Count; i++)
        {
            this.wagonItems[i].gameObject.SetActive(false);
            this.wagonItems[i].gameObject.SetActive(true);
        }
        if (this.wagonItems.Count > 4)
        {
            this.wagonsScrollView.scrollWheelFactor = 1f;
        }
        else
        {
            this.wagonsScrollView.scrollWheelFactor = 0f;
        }
        this.CheckInfoLabel();
        NGUITools.MakePixelPerfect(this.wagonsGrid.transform);
    }

    /// <summary>
    /// Gives the item a provisional number of count + 1. RepositionPosts later corrects it to the
    /// item's place in the route.
    /// </summary>
    private void AddTradingPostItem(TransportRoutePost routePost, bool fromLoading = false)
    {
        Transform slot = PoolManager.Pools["Gui"].Spawn("TradingPostItemSlot", this.postsGrid.transform);
        slot.localScale = Vector3.one;
        slot.localPosition = Vector3.zero;
        TradingPostItem postItem = slot.GetComponent<TradingPostItem>();
        postItem.SetTradingPost(routePost);
        postItem.SetPosition(this.postItems.Count + 1);
        this.postItems.Add(postItem);
        this.postsGrid.Reposition();
        // A post added by the user moves the scrollbar to the end once there are more than three
        // posts; while loading the bar stays at the start.
        if (!fromLoading)
        {
            if (this.postItems.Count > 3)
            {
                this.postsScrollbar.value = 1f;
            }
            else
            {
                this.postsScrollbar.value = 0f;
            }
        }
        else if (this.postItems.Count > 3)
        {
            this.postsScrollbar.value = 0f;
        }
        else
        {
            this.postsScrollbar.value = 0f;
        }
        if (this.postItems.Count > 3)
        {
            this.postsScrollView.scrollWheelFactor = 1f;
        }
        else
        {
            this.postsScrollView.scrollWheelFactor = 0f;
        }
        this.postsInfo.SetActive(false);
    }

    /// <summary>
    /// Removes only the UI item and never touches the route model. ResetSlots runs while the item
    /// is still live, before it goes back to the pool.
    /// </summary>
    private void RemoveTradingPostItem(TradingPostItem item)
    {
        item.ResetSlots();
        PoolManager.Pools["Gui"].Despawn(item.transform, string.Empty, true, true);
        this.postItems.Remove(item);
        this.postsGrid.Reposition();
        for (int i = 0; i < this.postItems.Count; i++)
        {
            this.postItems[i].gameObject.SetActive(false);
            this.postItems[i].gameObject.SetActive(true);
        }
        if (this.postItems.Count > 3)
        {
            this.postsScrollbar.value = 1f;
        }
        else
        {
            this.postsScrollbar.value = 0f;
        }
        if (this.postItems.Count > 3)
        {
            this.postsScrollView.scrollWheelFactor = 1f;
        }
        else
        {
            this.postsScrollView.scrollWheelFactor = 0f;
        }
        this.CheckInfoLabel();
    }

    /// <summary>
    /// Numbers wagon items 1, 2, ... in the order of the route's wagons list, not in item order.
    /// Route wagons [B, A] with items [A, B] give B=1 and A=2. A wagon without an item takes no
    /// number. Needs a selected route item.
    /// </summary>
    private void RepositionWagons()
    {
        int number = 1;
        for (int i = 0; i < this.selectedRouteItem.route.wagons.Count; i++)
        {
            for (int j = 0; j < this.wagonItems.Count; j++)
            {
                if (this.wagonItems[j].wagon == this.selectedRouteItem.route.wagons[i])
                {
                    this.wagonItems[j].SetPosition(number);
                    number++;
                }
            }
        }
    }

    /// <summary>
    /// Same scheme for posts: route posts [P2, P1] with items [P1, P2] give P2=1 and P1=2.
    /// </summary>
    private void RepositionPosts()
    {
        int number = 1;
        for (int i = 0; i < this.selectedRouteItem.route.posts.Count; i++)
        {
            for (int j = 0; j < this.postItems.Count; j++)
            {
                if (this.selectedRouteItem.route.posts[i] == this.postItems[j].routePost)
                {
                    this.postItems[j].SetPosition(number);
                    number++;
                }
            }
        }
    }

    /// <summary>
    /// The route hint shows only when no route items exist. The wagon and post hints show only when
    /// a route exists but their list is empty, so an empty panel shows just the route hint.
    /// </summary>
    private void CheckInfoLabel()
    {
        if (this.routeItems.Count == 0)
        {
            this.routeInfo.SetActive(true);
        }
        else
        {
            this.routeInfo.SetActive(false);
        }
        if (this.wagonItems.Count == 0 && this.routeItems.Count != 0)
        {
            this.wagonsInfo.SetActive(true);
        }
        else
        {
            this.wagonsInfo.SetActive(false);
        }
        if (this.postItems.Count == 0 && this.routeItems.Count != 0)
        {
            this.postsInfo.SetActive(true);
            return;
        }
        this.postsInfo.SetActive(false);
    }

    public GameObject uiRoot;

    public Transform mapTransform;

    public UITexture mapTexture;

    public UIGrid routeGrid;

    public UIScrollBar routeScrollbar;

    public UIScrollView routeScrollView;

    public GameObject routeInfo;

    public UIGrid postsGrid;

    public UIScrollBar postsScrollbar;

    public UIScrollView postsScrollView;

    public GameObject postsInfo;

    public UIGrid wagonsGrid;

    public UIScrollBar wagonsScrollbar;

    public UIScrollView wagonsScrollView;

    public GameObject wagonsInfo;

    /// <summary>
    /// Item whose route drives the post and wagon lists; when it is null, most static actions do
    /// nothing.
    /// </summary>
    private RouteItem selectedRouteItem;

    /// <summary>
    /// Route models, the data the UI items are built from. ResetAll clears them.
    /// </summary>
    public List<TransportRoute> routes = new List<TransportRoute>();

    private List<RouteItem> routeItems = new List<RouteItem>();

    private List<TradingPostItem> postItems = new List<TradingPostItem>();

    private List<WagonItem> wagonItems = new List<WagonItem>();

    /// <summary>
    /// Scratch list used only by LoadTradingPosts.
    /// </summary>
    private List<TransportRoutePost> postsToRemove = new List<TransportRoutePost>();

    /// <summary>
    /// Set in Awake. Every static member except ResetAll reads it without a null check.
    /// </summary>
    public static TransportRoutes Instance;
}
