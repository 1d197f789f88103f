/*
 * Groups trading-post stops, taken from an object pool, with the wagons that serve them. Removing
 * a stop halts wagons headed to it, and all wagons once fewer than two stops remain, before the
 * stop goes back to the pool, where OnEnterPool clears its references.
 */
using GameUtils.ObjectPool;
using System.Collections.Generic;
using UnityEngine;

public class TransportRoute
{
    public string routeName;
    public List<TransportRoutePost> posts = new List<TransportRoutePost>();
    public List<TransportWagon> wagons = new List<TransportWagon>();

    public TransportRoutePost AddPost(Tradingpost post)
    {
        // Initialize returns the claimed post itself, so it is set up and stored in one step.
        TransportRoutePost routePost = ListObjectPool<TransportRoutePost>.Claim().Initialize(post, this);
        posts.Add(routePost);
        return routePost;
    }

    public void RemovePost(TransportRoutePost tRp)
    {
        for (int i = 0; i < wagons.Count; i++)
        {
            if (wagons[i] == null)
                continue;

            // The current stop is cleared before StopRoute is called on that wagon.
            if (wagons[i].currentRoutePost == tRp)
            {
                wagons[i].currentRoutePost = null;
                wagons[i].StopRoute();
            }
        }


        posts.Remove(tRp);
        // With fewer than two stops left, every wagon on the route is stopped.
        if (posts.Count < 2)
        {
            for (int i = 0; i < wagons.Count; i++)
            {
                if (wagons[i] == null)
                    continue;

                wagons[i].StopRoute();
            }
        }

        ListObjectPool<TransportRoutePost>.Release(tRp);
    }

    public void AddWagon(TransportWagon wagon)
    {
        // Adding a wagon twice has no effect.
        if (!wagons.Contains(wagon))
        {
            wagons.Add(wagon);
        }
    }

    public void RemoveWagon(TransportWagon wagon)
    {
        if (wagons.Contains(wagon))
        {
            wagons.Remove(wagon);
        }
    }
}

public class TransportRoutePost : GameUtils.ObjectPool.IPooledObject
{
    public Tradingpost tradingPost;
    public List<GameTransportResource> transportResources = new List<GameTransportResource>();
    public TransportRoute route;

    public bool IsReleased { get; set; }

    public Vector3 DockPosition
    {
        get
        {
            // Returns zero when no trading post is set, as after the post has entered the pool.
            if (tradingPost == null)
                return Vector3.zero;

            return tradingPost.hookupPoint.position;
        }
    }

    public TransportRoutePost Initialize(Tradingpost post, TransportRoute r)
    {
        tradingPost = post;
        route = r;
        return this;
    }

    public void OnEnterPool()
    {
        transportResources.Clear();
        tradingPost = null;
        route = null;
    }
}
