/*
 * A list row for one transport route that shows and edits the route's name. Selecting it enables
 * the name input's collider and shows the active button. Deselecting reverses both. Selection and
 * removal are passed on to TransportRoutes.
 */
using UnityEngine;

public class RouteItem : MonoBehaviour
{
    public UIInput nameInput;
    public TransportRoute route;
    public BoxCollider inputCollider;
    public UIButton activeButton;
    public UIButton inactiveButton;

    public void ChangeName()
    {
        if (route == null)
        {
            return;
        }

        // The name comes from UIInput.current, the input that raised the change. Without a route
        // the edit is dropped.
        route.routeName = UIInput.current.value;
    }

    public void SetRoute(TransportRoute r)
    {
        route = r;
        nameInput.value = route.routeName;
    }

    public void SelectRoute()
    {
        inputCollider.enabled = true;

        activeButton.gameObject.SetActive(true);
        inactiveButton.gameObject.SetActive(false);

        TransportRoutes.SelectRoute(this);
    }

    public void DeSelectRoute()
    {
        inputCollider.enabled = false;

        activeButton.gameObject.SetActive(false);
        inactiveButton.gameObject.SetActive(true);
    }

    public void Remove()
    {
        TransportRoutes.RemoveRoute(route);
    }
}
