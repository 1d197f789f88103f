/*
 * Drives the delete-building interaction through paired CanStart, CanStop, OnStart and OnStop
 * hooks for two modes. Starting choose mode first tries to stop an active entity-choosing mode and
 * fails if that refuses, then polls a mouse raycast every 0.05 seconds to track the building under
 * the cursor. Deleting requires choose mode to be active and a deletable chosen building; stopping
 * choose mode cancels polling and deselects the current choice.
 */
using UnityEngine;

public class DeleteChooser : BaseClass {

	/// <summary>
	/// Building currently under the cursor; it is stored even when it cannot be deleted, in which
	/// case it stays unselected.
	/// </summary>
	Building choosenBuilding;

    protected override void Start()
    {

    }

	#region ChooseDeleteBuilding

	protected virtual bool CanStart_ChooseDeleteBuilding()
	{
        if (WorldEventHandler.ChooseEntity.Active)
        {
            if (!WorldEventHandler.ChooseEntity.TryStop())
            {
                return false;
            }
        }

		return true;
	}
	
	protected virtual bool CanStop_ChooseDeleteBuilding()
	{

		return true;
	}
	
	protected virtual void OnStart_ChooseDeleteBuilding()
	{ 
		InvokeRepeating ("FindBuilding", 0f, 0.05f);
	}
	
	protected virtual void OnStop_ChooseDeleteBuilding()
	{
        Debug.Log("Stop ChooseDeleteBuilding");
        CancelInvoke ("FindBuilding");
        if (choosenBuilding != null) {   
            choosenBuilding.DeSelect();
            choosenBuilding = null;
        }
	}
	#endregion
	
	
	
	#region DeleteBuilding
	/// <summary>
	/// Deleting needs delete-choose mode to be active and a deletable building to be chosen.
	/// </summary>
	protected virtual bool CanStart_DeleteBuilding()
	{
        if (!WorldEventHandler.ChooseDeleteBuilding.Active)
        {
			return false;
		}

		
		if (choosenBuilding == null || !choosenBuilding.CanDelete())
        {
			return false;
		}
		
		return true;
	}
	
	protected virtual bool CanStop_DeleteBuilding()
	{

        return true;
	}
	
	protected virtual void OnStart_DeleteBuilding()
	{


        // OnDelete runs before the building deletes itself: its transports are cancelled and its
        // cell object unregistered before it goes back to its pool.
        choosenBuilding.OnDelete ();
		choosenBuilding.Delete ();
	}

    protected virtual void OnStop_DeleteBuilding()
	{
        // Cleared so a later stop of choose mode does not deselect the building that was just
        // deleted.
        choosenBuilding = null;
	}
	#endregion
	
	
	private void FindBuilding()
	{
        
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		// Only colliders on layer 10 within 100 units count; a miss deselects and clears the
		// current choice.
		if (Physics.Raycast(ray, out hit, 100, 1 << 10))
		{
			if (hit.collider.gameObject != null) 
			{
			    Building newBuilding = hit.collider.gameObject.GetComponent<Building> ();
			    // Hovering the same building again changes nothing; a new one replaces the old
			    // choice after deselecting it.
			    if (newBuilding != null && newBuilding != choosenBuilding) 
				{
                    if (choosenBuilding != null)
					{
						choosenBuilding.DeSelect ();
					}

					choosenBuilding = newBuilding;

                    if (choosenBuilding.CanDelete())
                    {
                        choosenBuilding.Select();
                    }
				}
			}
		}
		else 
		{
            if (choosenBuilding != null)
			{
				choosenBuilding.DeSelect ();
                choosenBuilding = null;
			}
		}
	}
}
