/*
 * Builds the population needs panel each time it is enabled. For every population it shows either
 * the unlocked or the locked head, then fills that population's grid with pooled round icons, one
 * per need. A need is a resource type or a building type, and its icon circle takes the active
 * colour once that resource has been produced or that building built. The three inspector arrays
 * are indexed by population index, so each must hold at least as many entries as
 * GameCreatures.gc.populations. Icons from an earlier pass are despawned first, so enabling the
 * panel again does not stack them.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class PopulationLevels : MonoBehaviour
{
    public UIGrid[] needsGrids;
    public GameObject[] headsActive;
    public GameObject[] headsInactive;

    /// <summary>
    /// Every icon spawned by the last AddNeedButons pass, kept so ClearNeedButtons can return them
    /// to the "Gui" pool.
    /// </summary>
    List<RoundButton> needButtons = new List<RoundButton>();
    
    void OnEnable()
    {
        // Runs before the icons are built, so heads and needs always reflect the state at the
        // moment the panel opens.
        CheckPopulationLock();
        AddNeedButons();
    }
    
    void CheckPopulationLock()
    {
        for (int i=0; i<GameCreatures.gc.populations.Length; ++i)
        {
            Population pop = GameCreatures.gc.populations[i];
            bool isLocked = GameCreatures.IsPopulationLocked(pop);
            
            // Exactly one of the two heads is visible per population, and the locked head replaces
            // the active one.
            headsActive[i].SetActive(!isLocked);
            headsInactive[i].SetActive(isLocked);
        }
    }
    
    void AddNeedButons()
    {
        // Despawns the previous icons first; without this each OnEnable would add a second set to
        // the grids.
        ClearNeedButtons();
        for (int i=0; i<GameCreatures.gc.populations.Length; ++i)
        {
            Population pop = GameCreatures.gc.populations[i];
            for (int j=0; j<pop.needs.Length; ++j)
            {
                Transform tmp = PoolManager.Pools["Gui"].Spawn("RoundIcon", needsGrids[i].transform);
                // The need index is prefixed to the name, so need 3 gets a name starting "03_" and
                // need 10 one starting "010_".
                tmp.name = "0"+j+"_"+pop.needs[j].name;
                tmp.localScale = Vector3.one;
                tmp.localPosition = Vector3.zero;

                RoundButton rb = tmp.GetComponent<RoundButton>();
                rb.description = string.Empty;
                // Each icon is reset here because a pooled instance may still carry a description
                // and value from its last use.
                rb.Value = -1;

                string spriteName = string.Empty;
                string title = string.Empty;
                // A need that is neither a ResourceType nor a BuildingType keeps an empty sprite
                // name and title, and its circle colour is not set.
                if (pop.needs[j] is ResourceType)
                {
                    ResourceType resType = pop.needs[j] as ResourceType;
                    spriteName = resType.SpriteIconSmall;
                    if (null != resType.iconNeedSmall)
                    {
                        // A resource with a dedicated small need icon shows that instead of its
                        // ordinary small icon.
                        spriteName = resType.SpriteIconNeedSmall;
                    }
                    title = resType.TranslatedName;

                    //resource created?
                    if (GameResources.ResourceAlreadyProduced(resType))
                    {
                        rb.SetCircleColor(GameManager.Instance.roundButtonActive);
                        // The fill is full in both branches, so only the circle colour shows
                        // whether the need is met.
                        rb.SetFillAmount(1f);
                    }
                    else
                    {
                        rb.SetCircleColor(GameManager.Instance.roundButtonDeactive);
                        rb.SetFillAmount(1f);
                    }
                }
                else if (pop.needs[j] is BuildingType)
                {
                    BuildingType b = pop.needs[j] as BuildingType;
                    spriteName = b.SpriteIconSmall;
                    title = b.TranslatedTitle;

                    if (GameBuildings.BuildingAlreadyBuilt(b))
                    {
                        rb.SetCircleColor(GameManager.Instance.roundButtonActive);
                        rb.SetFillAmount(1f);
                    }
                    else
                    {
                        rb.SetCircleColor(GameManager.Instance.roundButtonDeactive);
                        rb.SetFillAmount(1f);
                    }
                }

                rb.id = pop.needs[j].name;
                rb.title = title;
                rb.SetIcon(spriteName);

                needButtons.Add(rb);

                // Repositions after every added icon, so the grid layout includes the latest
                // child.
                needsGrids[i].Reposition();
            }
        }
        // Turning each icon off and on again once all are spawned makes it refresh with its new
        // icon, title and colour.
        for (int i=0; i<needButtons.Count; ++i)
        {
            needButtons[i].gameObject.SetActive(false);
            needButtons[i].gameObject.SetActive(true);
        }
    }
    
    void ClearNeedButtons()
    {
        for (int i=0; i<needButtons.Count; ++i)
        {
            PoolManager.Pools["Gui"].Despawn(needButtons[i].transform);
        }
        needButtons.Clear();
    }
}
