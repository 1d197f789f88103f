/*
 * Debug and demo shortcuts for a running game. Each frame, while deactivate is false, Update
 * treats held function keys F6 to F11 as modifiers and numpad keys as commands. These commands
 * spawn creatures, objects or bandits, change weather, time, money and the selected human or
 * building, or drive a scripted camera. A spawned object is kept in spawnTransform, and Update
 * moves it with the surface cursor until a left click places it or a right click removes it.
 * Camera drift builds up in movingVector and is pushed to WorldEventHandler every frame while the
 * static moving flag is set. OnGUI lists the shortcuts while F12 is held, and SpawnBandit builds a
 * bandit at the first town hall for the F11 shortcut.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Every shortcut goes through shared singletons (WorldEventHandler.Instance, GameManager.Instance,
/// GameWeather.Instance). The hall-based ones index GameBuildings.halls[0], so they need at least
/// one hall to exist when the key is pressed.
/// </summary>
public class DemoSetuper : MonoBehaviour
{
    /// <summary>
    /// Assigned as _BlendTex by F9+Pad5 to every blend item whose material is named exactly
    /// BuildingsResult1-mat0; the next field serves the BuildingsResult2-mat0 materials.
    /// </summary>
    public Texture2D burnedBuilding1Texture;
    public Texture2D burnedBuilding2Texture;
    /// <summary>
    /// Instantiated by F11+Pad1 and then held in spawnTransform, so it follows the cursor until
    /// placed or cancelled like every other spawn.
    /// </summary>
    public GameObject indianVillagePrefab;
    public GameObject indianAttackerPrefab;
    /// <summary>
    /// Instantiated by F10+Pad1 and handled by the same placement logic as the creature spawns.
    /// </summary>
    public GameObject foliageDestroyer;
    /// <summary>
    /// Defaults to true, which makes both Update and OnGUI return at once. It has to be cleared,
    /// for example in the inspector, before any shortcut or the help text works.
    /// </summary>
    public bool deactivate = true;
    /// <summary>
    /// Non-null means placement mode: the object follows the cursor every frame. Only one object is
    /// held at a time, because each spawn shortcut destroys the current one before assigning a new
    /// one.
    /// </summary>
    private Transform spawnTransform;
    /// <summary>
    /// Only x is ever changed, by 0.001 per frame while F6+Pad7 or F6+Pad9 is held. The whole
    /// vector is sent as AutoRotateVector.
    /// </summary>
    private Vector2 rotateVector;
    /// <summary>
    /// Sum of 0.01 steps on x and z, one step per key release. For example, two Pad4 releases and
    /// one Pad6 release leave (0.01, 0, 0).
    /// </summary>
    private Vector3 movingVector;
    /// <summary>
    /// Static, so it is shared by every instance and readable from other classes. F6 movement keys
    /// set it, and only F6+Pad0 clears it.
    /// </summary>
    public static bool moving;

    private void Start()
    {
    }

    /// <summary>
    /// Placement handling runs first and independently. After it, a single if/else ladder runs at
    /// most one command per frame, checked in this order: F3 release, F4 release, F5 release, then
    /// held F11, F10, F9, F8, F7 and F6. For example, holding F11 and F9 together only runs the F11
    /// group.
    /// </summary>
    private void Update()
    {
        if (deactivate)
        {
            return;
        }
        // Sent every frame, so once any step has been added the camera keeps drifting at that rate
        // until F6+Pad0 zeroes the vector.
        if (moving)
        {
            WorldEventHandler.Instance.InputCameraVector.Set(movingVector);
        }
        if (spawnTransform != null)
        {
            // The object tracks the surface point under the cursor but is lifted to a fixed
            // height. For example, a surface point (40, 2, 15) places it at (40, 10, 15).
            Vector3 position = WorldEventHandler.Instance.InputSurfaceVector.Get();
            position.y = 10f;
            spawnTransform.position = position;
            // Turns 2.5 degrees per frame around its local up axis while held, about 150 degrees
            // per second at 60 fps. KeypadMinus wins when both keys are held, and KeypadPlus turns
            // the other way.
            if (Input.GetKey(KeyCode.KeypadMinus))
            {
                spawnTransform.Rotate(Vector3.up * 2.5f, Space.Self);
            }
            else
            {
                if (Input.GetKey(KeyCode.KeypadPlus))
                {
                    spawnTransform.Rotate(Vector3.down * 2.5f, Space.Self);
                }
            }
            // A left click commits the placement. Only objects carrying a Creature component get
            // OnPlaced; anything else is simply left where it is.
            if (Input.GetMouseButtonDown(0))
            {
                Creature component = spawnTransform.GetComponent<Creature>();
                if (component != null)
                {
                    component.OnPlaced();
                }
                // Only the reference is dropped, so the placed object stays in the scene and later
                // spawns no longer move or destroy it.
                spawnTransform = null;
            }
            else
            {
                // A right click cancels only when InputScreenVector equals InputCancelVector.
                // Otherwise the object keeps following the cursor.
                if (Input.GetMouseButtonDown(1) && 
                    WorldEventHandler.Instance.InputScreenVector.Get() == WorldEventHandler.Instance.InputCancelVector.Get())
                {
                    // The field is nulled right after Destroy so later frames never move or rotate
                    // the destroyed object.
                    Destroy(spawnTransform.gameObject);
                    spawnTransform = null;
                }
            }
        }
        // A frame in which F3 is released skips the whole command ladder, so no other shortcut
        // runs in that frame.
        if (!Input.GetKeyUp(KeyCode.F3))
        {
            if (Input.GetKeyUp(KeyCode.F4))
            {
                // Time.timeScale changes by a whole step per key release: from 1, F4 gives 0 and
                // F5 gives 2.
                Time.timeScale--;
            }
            else
            {
                if (Input.GetKeyUp(KeyCode.F5))
                {
                    Time.timeScale++;
                }
                else
                {
                    // F11 group for spawning. Pad1 to Pad4 are checked with GetKey, so the
                    // replace-and-spawn repeats on every frame the key stays held. Pad5 to Pad7
                    // use GetKeyUp and fire once on release.
                    if (Input.GetKey(KeyCode.F11))
                    {
                        if (Input.GetKey(KeyCode.Keypad1))
                        {
                            // The current object is removed first so that only the new spawn
                            // remains in placement mode.
                            if (spawnTransform != null)
                            {
                                Destroy(spawnTransform.gameObject);
                                spawnTransform = null;
                            }
                            spawnTransform = 
                                Instantiate(indianVillagePrefab).transform;
                        }
                        else
                        {
                            if (Input.GetKey(KeyCode.Keypad2))
                            {
                                if (spawnTransform != null)
                                {
                                    Destroy(spawnTransform.gameObject);
                                    spawnTransform = null;
                                }
                                spawnTransform = 
                                    Instantiate(indianAttackerPrefab).transform;
                            }
                            else
                            {
                                if (Input.GetKey(KeyCode.Keypad3))
                                {
                                    if (spawnTransform != null)
                                    {
                                        Destroy(spawnTransform.gameObject);
                                        spawnTransform = null;
                                    }
                                    // Taken from the PoolManager pool named Animals by prefab
                                    // name, so that pool and the name must be registered.
                                    spawnTransform = PoolManager.Pools["Animals"].Spawn("Wolf");
                                }
                                else
                                {
                                    if (Input.GetKey(KeyCode.Keypad4))
                                    {
                                        if (spawnTransform != null)
                                        {
                                            Destroy(spawnTransform.gameObject);
                                            spawnTransform = null;
                                        }
                                        spawnTransform = PoolManager.Pools["Animals"].Spawn("bear");
                                    }
                                    else
                                    {
                                        if (Input.GetKeyUp(KeyCode.Keypad5))
                                        {
                                            // Calls SpawnVisitor on hall 0 for a Gunslinger at the
                                            // hall's own position, passing 100.
                                            GameBuildings.halls[0].SpawnVisitor(EntityType.Gunslinger, GameBuildings.halls[0].CachedTransform.position, 100f);
                                        }
                                        else
                                        {
                                            if (Input.GetKeyUp(KeyCode.Keypad6))
                                            {
                                                Vector3 position = GameBuildings.halls[0].RandomGroundPoint(GameBuildings.halls[0].CachedTransform.position, 50f, -0.1f, 0.4f, 2f);
                                                // Places the bandit at the current surface point
                                                // under the cursor, using the first bandit event and
                                                // its first amount entry. Both lists must be
                                                // non-empty.
                                                this.SpawnBandit(WorldEventHandler.Instance.InputSurfaceVector.Get(), GameManager.Instance.banditEvents[0], GameManager.Instance.banditEvents[0].banditAmounts[0]);
                                            }
                                            else
                                            {
                                                if (Input.GetKeyUp(KeyCode.Keypad7))
                                                {
                                                    // Assigns rather than adds, so the balance becomes
                                                    // exactly 10000 whatever it was before.
                                                    GameManager.Money=10000;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // F10 group: foliage destroyer, camera lock, time and instant building
                        // completion.
                        if (Input.GetKey(KeyCode.F10))
                        {
                            if (Input.GetKeyUp(KeyCode.Keypad1))
                            {
                                if (spawnTransform != null)
                                {
                                    Destroy(spawnTransform.gameObject);
                                    spawnTransform = null;
                                }
                                spawnTransform = 
                                    Instantiate(foliageDestroyer).transform;
                            }
                            else
                            {
                                if (Input.GetKeyUp(KeyCode.Keypad2))
                                {
                                    // LockedOnEntity is switched on only when the first selected
                                    // entity is a Unit. No entity is passed here; it is only read
                                    // from InputController.
                                    GameEntity selection = InputController.FirstSelectedEntity;
                                    if (selection != null && selection is Unit)
                                    {
                                        WorldEventHandler.Instance.LockedOnEntity.Set(true);
                                    }
                                }
                                else
                                {
                                    if (Input.GetKeyUp(KeyCode.Keypad3))
                                    {
                                        // Writes GameWeather.startTime directly, as the F7 and F8
                                        // time shortcuts also do.
                                        GameWeather.Instance.startTime = 0.7f;
                                    }
                                    else
                                    {
                                        // Requires a selected building, which is fetched again on
                                        // the next line and completed at once.
                                        if (Input.GetKeyUp(KeyCode.Keypad4) && 
                                            WorldEventHandler.Instance.SelectedBuilding.Get() != null)
                                        {
                                            Building b = WorldEventHandler.Instance.SelectedBuilding.Get();
                                            b.InstantFinishBuilding();
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // F9 group for the selected human or building. Both selections are
                            // read on every frame F9 is held, before any numpad key is checked.
                            if (Input.GetKey(KeyCode.F9))
                            {
                                GameEntity entity = InputController.FirstSelectedEntity;
                                Building building = 
                                    WorldEventHandler.Instance.SelectedBuilding.Get();
                                // A selected human takes priority; the selected building is struck
                                // only when the first selected entity is not a Human.
                                if (Input.GetKeyUp(KeyCode.Keypad1))
                                {
                                    if (entity != null && entity is Human)
                                    {
                                        Human h = (Human)entity;
                                        h.HitByLightning();
                                    }
                                    else
                                    {
                                        if (building != null && building != null)
                                        {
                                            building.HitByLightning();
                                        }
                                    }
                                }
                                else
                                {
                                    if (Input.GetKeyUp(KeyCode.Keypad2))
                                    {
                                        // An is-check is false for null, so these human shortcuts
                                        // do nothing when no Human is selected.
                                        if (entity is Human)
                                        {
                                            Human h = (Human)entity;
                                            h.SetBleeding();
                                        }
                                    }
                                    else
                                    {
                                        if (Input.GetKeyUp(KeyCode.Keypad3))
                                        {
                                            if (entity is Human)
                                            {
                                                Human h = (Human)entity;
                                                h.SetDisease(GameManager.Instance.GetDiseaseByType(HumanDiseaseType.Flu));
                                            }
                                        }
                                        else
                                        {
                                            if (Input.GetKeyUp(KeyCode.Keypad4))
                                            {
                                                if (entity is Human)
                                                {
                                                    Human h = (Human)entity;
                                                    h.SetDisease(GameManager.Instance.GetDiseaseByType(HumanDiseaseType.Cholera));
                                                }
                                            }
                                            else
                                            {
                                                if (Input.GetKeyUp(KeyCode.Keypad5))
                                                {
                                                    // Scans every blend item and matches material names
                                                    // exactly. Matching materials get the burned texture
                                                    // with _valLerp set to 1; all other items are left
                                                    // untouched.
                                                    for (int i = 0; i < GameWeather.Instance.blendItems.Count; i++)
                                                    {
                                                        if (GameWeather.Instance.blendItems[i].material.name == "BuildingsResult1-mat0")
                                                        {
                                                            GameWeather.Instance.blendItems[i].material.SetTexture("_BlendTex", this.burnedBuilding1Texture);
                                                            GameWeather.Instance.blendItems[i].material.SetFloat("_valLerp", 1f);
                                                        }
                                                        else
                                                        {
                                                            if (GameWeather.Instance.blendItems[i].material.name == "BuildingsResult2-mat0")
                                                            {
                                                                GameWeather.Instance.blendItems[i].material.SetTexture("_BlendTex", this.burnedBuilding2Texture);
                                                                GameWeather.Instance.blendItems[i].material.SetFloat("_valLerp", 1f);
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (Input.GetKeyUp(KeyCode.Keypad6))
                                                    {
                                                        if (entity is Human)
                                                        {
                                                            Human h = (Human)entity;
                                                            // Fight only sets the activity, while the Robbery
                                                            // shortcut below also marks crimeDone.
                                                            h.criminalActivity = CriminalActivity.Fight;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (Input.GetKeyUp(KeyCode.Keypad7))
                                                        {
                                                            if (entity is Human)
                                                            {
                                                                Human h = (Human)entity;
                                                                h.criminalActivity = CriminalActivity.Robbery;
                                                                h.crimeDone = true;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (Input.GetKeyUp(KeyCode.Keypad8))
                                                            {
                                                                if (entity is Human)
                                                                {
                                                                    Human h = (Human)entity;
                                                                    // Sets the selected human's Health to 0.1.
                                                                    h.Health = 0.1f;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (Input.GetKeyUp(KeyCode.Keypad9))
                                                                {
                                                                    // Works only on a selected Pigfarm. It sets the
                                                                    // first two work positions to 100, so workPositions
                                                                    // must have at least two entries.
                                                                    if (building is Pigfarm)
                                                                    {
                                                                        Pigfarm pigfarm =
                                                                           (Pigfarm)building;
                                                                        pigfarm.workPositions[0].overallWorkStep = 100;
                                                                        pigfarm.workPositions[1].overallWorkStep = 100;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // F8 group: Pad1 to Pad5 force a weather type, and Pad6 and Pad7
                                // set startTime.
                                if (Input.GetKey(KeyCode.F8))
                                {
                                    if (Input.GetKeyUp(KeyCode.Keypad1))
                                    {
                                        // Each weather command writes three fields together: the
                                        // type, a length of 300, and the current InGameTimeGone as
                                        // the time of the change.
                                        GameWeather.Instance.weather = GameWeather.WeatherType.Clear;
                                        GameWeather.Instance.currentWeatherLength = 300;
                                        GameWeather.Instance.lastWeatherChange = GameManager.InGameTimeGone;
                                    }
                                    else
                                    {
                                        if (Input.GetKeyUp(KeyCode.Keypad2))
                                        {
                                            GameWeather.Instance.weather = GameWeather.WeatherType.LightRain;
                                            GameWeather.Instance.currentWeatherLength = 300;
                                            GameWeather.Instance.lastWeatherChange = GameManager.InGameTimeGone;
                                        }
                                        else
                                        {
                                            if (Input.GetKeyUp(KeyCode.Keypad3))
                                            {
                                                GameWeather.Instance.weather = GameWeather.WeatherType.Rain;
                                                GameWeather.Instance.currentWeatherLength = 300;
                                                GameWeather.Instance.lastWeatherChange = GameManager.InGameTimeGone;
                                            }
                                            else
                                            {
                                                if (Input.GetKeyUp(KeyCode.Keypad4))
                                                {
                                                    GameWeather.Instance.weather = GameWeather.WeatherType.HeavyRain;
                                                    GameWeather.Instance.currentWeatherLength = 300;
                                                    GameWeather.Instance.lastWeatherChange = GameManager.InGameTimeGone;
                                                }
                                                else
                                                {
                                                    if (Input.GetKeyUp(KeyCode.Keypad5))
                                                    {
                                                        GameWeather.Instance.weather = GameWeather.WeatherType.StormRain;
                                                        GameWeather.Instance.currentWeatherLength = 300;
                                                        GameWeather.Instance.lastWeatherChange = GameManager.InGameTimeGone;
                                                    }
                                                    else
                                                    {
                                                        if (Input.GetKeyUp(KeyCode.Keypad6))
                                                        {
                                                            // Sets startTime directly to the value bound to this
                                                            // key.
                                                            GameWeather.Instance.startTime = 0.810f;
                                                        }
                                                        else
                                                        {
                                                            if (Input.GetKeyUp(KeyCode.Keypad7))
                                                            {
                                                                GameWeather.Instance.startTime = 0.340f;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // F7 group: Pad1 to Pad4 set monthCounter, Pad5 sets
                                    // startTime, and Pad6 toggles blockTime.
                                    if (Input.GetKey(KeyCode.F7))
                                    {
                                        if (Input.GetKeyUp(KeyCode.Keypad1))
                                        {
                                            // Sets monthCounter directly to the number of the key,
                                            // 1 to 4.
                                            GameWeather.Instance.monthCounter = 1;
                                        }
                                        else
                                        {
                                            if (Input.GetKeyUp(KeyCode.Keypad2))
                                            {
                                                GameWeather.Instance.monthCounter = 2;
                                            }
                                            else
                                            {
                                                if (Input.GetKeyUp(KeyCode.Keypad3))
                                                {
                                                    GameWeather.Instance.monthCounter = 3;
                                                }
                                                else
                                                {
                                                    if (Input.GetKeyUp(KeyCode.Keypad4))
                                                    {
                                                        GameWeather.Instance.monthCounter = 4;
                                                    }
                                                    else
                                                    {
                                                        if (Input.GetKeyUp(KeyCode.Keypad5))
                                                        {
                                                            GameWeather.Instance.startTime = 0.5f;
                                                        }
                                                        else
                                                        {
                                                            if (Input.GetKeyUp(KeyCode.Keypad6))
                                                            {
                                                                // Flips the static GameWeather.blockTime on each
                                                                // release, so two releases restore the original
                                                                // state.
                                                                if (!GameWeather.blockTime)
                                                                {
                                                                    GameWeather.blockTime = true;
                                                                }
                                                                else
                                                                {
                                                                    GameWeather.blockTime = false;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // F6 group: scripted camera rotation, movement and zoom.
                                        if (Input.GetKey(KeyCode.F6))
                                        {
                                            if (Input.GetKey(KeyCode.Keypad0))
                                            {
                                                // Pad0 resets everything the camera shortcuts set:
                                                // movement flag off, both vectors zeroed and
                                                // AutoRotate off. Since it is checked with GetKey,
                                                // it repeats each held frame with the same result.
                                                DemoSetuper.moving = false;
                                                this.movingVector = Vector3.zero;
                                                this.rotateVector = Vector2.zero;
                                                WorldEventHandler.Instance.AutoRotate.Set(false);
                                            }
                                            else
                                            {
                                                if (Input.GetKey(KeyCode.Keypad7))
                                                {
                                                    // Rotation speed builds while the key is held: 100
                                                    // held frames add 0.1 to x. AutoRotate is switched
                                                    // on and the updated vector is sent each frame.
                                                    this.rotateVector.x = this.rotateVector.x + 0.001f;
                                                    WorldEventHandler.Instance.AutoRotate.Set(true);
                                                    WorldEventHandler.Instance.AutoRotateVector.Set(rotateVector);
                                                }
                                                else
                                                {
                                                    if (Input.GetKey(KeyCode.Keypad9))
                                                    {
                                                        this.rotateVector.x = this.rotateVector.x - 0.001f;
                                                        WorldEventHandler.Instance.AutoRotate.Set(true);
                                                        WorldEventHandler.Instance.AutoRotateVector.Set(rotateVector);
                                                    }
                                                    else
                                                    {
                                                        if (Input.GetKeyUp(KeyCode.Keypad6))
                                                        {
                                                            DemoSetuper.moving = true;
                                                            // One 0.01 step per release along x: Pad6 adds -x
                                                            // and Pad4 adds +x, so opposite keys cancel each
                                                            // other.
                                                            this.movingVector += (-Vector3.right * 0.01f);
                                                        }
                                                        else
                                                        {
                                                            if (Input.GetKeyUp(KeyCode.Keypad4))
                                                            {
                                                                DemoSetuper.moving = true;
                                                                this.movingVector += Vector3.right * 0.01f;
                                                            }
                                                            else
                                                            {
                                                                if (Input.GetKeyUp(KeyCode.Keypad8))
                                                                {
                                                                    DemoSetuper.moving = true;
                                                                    // Same step size along z: Pad8 adds -z and Pad2 adds
                                                                    // +z.
                                                                    this.movingVector += (-Vector3.forward * 0.01f);
                                                                }
                                                                else
                                                                {
                                                                    if (Input.GetKeyUp(KeyCode.Keypad2))
                                                                    {
                                                                        DemoSetuper.moving = true;
                                                                        this.movingVector += Vector3.forward * 0.01f;
                                                                    }
                                                                    else
                                                                    {
                                                                        if (Input.GetKey(KeyCode.Keypad5))
                                                                        {
                                                                            // Lowers the zoom value by 0.00005 per held frame,
                                                                            // so 1000 frames lower it by 0.05.
                                                                            WorldEventHandler.Instance.InputZoomValue.Set(WorldEventHandler.Instance.InputZoomValue.Get() - 0.00005f);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the help overlay only while F12 is held and the component is active. It is rebuilt
    /// every OnGUI call.
    /// </summary>
    private void OnGUI()
    {
        if (!deactivate && 
            Input.GetKey(KeyCode.F12))
        {
            GameWeather gameWeather = WorldEventHandler.Instance.WeatherSystem.Get();
            // The TextArea return value is discarded, so the box only displays text. It shows the
            // current day, season and hour:minute from the weather system, followed by a fixed
            // shortcut list.
            GUILayout.TextArea
            (
                "SSAA: 0\n" + gameWeather.dayCounter + 
                " day of " + 
                gameWeather.season.ToString() + 
                ", " +
                gameWeather.hourCounter + 
                ":" + 
                gameWeather.minuteCounter + 
                " Uhr\nF1 = Hide UI\nF2 = Show FPS\nF3 = Toggle SSAA\nF6\n+Pad7 = Rotate Left\n+Pad9 = Rotate Right\n+Pad8 = Move Up\n+Pad2 = Move Down\n+Pad4 = Move Left\n+Pad6 = Move Right\n+Pad5 = Zoom Out\n+Pad0 = All Off\nF7\n+Pad1 = Spring\n+Pad2 = Summer\n+Pad3 = Fall\n+Pad4 = Winter\n+Pad5 = Time 12h\n+Pad6 = Block Time\nF8\n+Pad1 = Clear Weather\n+Pad2 = Light Rain Weather\n+Pad3 = Rain Weather\n+Pad4 = Heavy Rain Weather\n+Pad5 = Storm Rain Weather\n+Pad6 = Set Night\n+Pad7 = Set Day\nF9\n+Pad1 = Lightning Hit\n+Pad2 = Set Bleeding\n+Pad3 = Set Flu\n+Pad4 = Set Cholera\n+Pad5 = Set Burned Building Texture\n+Pad6 = Set Criminal Activity (Fight)\n+Pad7 = Set Criminal Activity (Robbery+crimeDone)\n+Pad8 = Set Healt to 0.1\n+Pad9 = Set pigfarm pig\nF10\n+Pad1 = FoliageDestroyer\n+Pad2 = Follow\n+Pad3 = Gameweather to 0.7\n+Pad4 = Finish Building\nF11\n+Pad1 = Spawn Indian Village\n+Pad2 = Spawn Indian Attacker\n+Pad3 = Spawn Wolf\n+Pad4 = Spawn Bear\n+Pad5 = Spawn Gunslinger\n+Pad6 = Spawn Bandit\n+Pad7 = 10K Money"
                , new GUILayoutOption[0]
            );
        }
    }




    /// <summary>
    /// Builds one bandit for the first town hall at the given position. It sets wanted level,
    /// weapons and target from the event data, may give it a horse, and registers it through a
    /// pooled CellObject2.
    /// </summary>
    private Human SpawnBandit(Vector3 position, BanditEvent bEvent, BanditEventAmount eAmount)
    {
        // Counts free horse positions near hall 0 for that hall's id. Any non-zero count later
        // lets the bandit get a horse.
        int horsesFreePlaces = WorldEventHandler.Instance.GetBuildings.Get()
            .CountFreeOccupiePosition
            (
                OccupiedType.Horse,
                GameBuildings.halls[0].CachedTransform.position,
                true,
                GameBuildings.halls[0].EntityId
            );
        // Creates a human of type Bandit; the remaining arguments are passed as false and -1.
        Human human = GameCreatures.CreateHuman
        (
            EntityType.Bandit, 
            false, 
            -1, 
            -1, 
            -1, 
            -1, 
            -1, 
            -1
        );
        Transform transform = human.CachedTransform;
        transform.position = position;
        // The bandit belongs to hall 0's town, is not hired and is flagged as entering the town.
        human.homeTownEntityId = GameBuildings.halls[0].EntityId;
        human.hired = false;
        human.entersTown = true;
        // With integer bounds, Random.Range excludes its upper limit, so the +1 makes wantedLvLMax
        // reachable. For example, min 1 and max 3 yields 1, 2 or 3.
        human.wantedLevel = 
            UnityEngine.Random.Range(eAmount.wantedLvLMin, eAmount.wantedLvLMax + 1);
        human.banditType = bEvent.type;
        human.banditEventTimer = bEvent.eventTime;
        // The rifle roll succeeds when Random.value is at or below ChanceForRifle; a chance of 0.3
        // gives about 30%. The explicit zero check rules out a rifle even when Random.value
        // returns exactly 0.
        human.HasRifle = 
            (eAmount.ChanceForRifle == 0f || !(UnityEngine.Random.value <= eAmount.ChanceForRifle)) ? 
            false : 
            true;
        // The colt is only rolled when the rifle roll failed, so that roll can never give both
        // weapons.
        human.HasColt = (
               human.HasRifle || 
               eAmount.ChanceForColt == 0f || 
               !(UnityEngine.Random.value <= eAmount.ChanceForColt)
          ) ? 
          false : 
          true;

        human.HasRifle = true;
        List<Human> humansOfCity;

        // For LookingForPerson events, the bandit needs a living, hired resident of hall 0's town
        // as its target.
        if (bEvent.type == BanditEventType.LookingForPerson)
        {
           humansOfCity = GameCreatures.gc.HumansByTownId
           (
              GameBuildings.halls[0].EntityId,
              true
           );
           
           // Keeps only humans that are hired and not dead.
           humansOfCity.RemoveAll(
             delegate (Human h)
             {
                 return !h.hired || h.IsDead;
             });
            // With no valid target, the bandit's own type falls back to SimpleAttack.
            if (humansOfCity.Count == 0)
            {
              human.banditType = BanditEventType.SimpleAttack;
            }
            else
            {
              // An integer Range with exclusive upper bound Count always gives a valid index.
              human.targetEntity = humansOfCity[UnityEngine.Random.Range(0, humansOfCity.Count)];
            }
        }
        // Gets a horse from hall 0 when any free horse position was counted and the event type is
        // not Theft.
        if (horsesFreePlaces != 0 && 
            bEvent.type != BanditEventType.Theft)
        {
          GameBuildings.halls[0].AddHorse(human);
        }
        // A pooled CellObject2 is claimed and initialised for the bandit's human type, at hall 0's
        // position and biome. It then takes the human through Place.
        CellObject2 cellObject = GameUtils.ObjectPool.
          ListObjectPool<CellObject2>.Claim().Initialize
        (
          GameCreatures.GetHumanTypeByEntityType(EntityType.Bandit), 
          1, 
          human.templateIndex, 
          GameBuildings.halls[0].CachedTransform.position, 
          Quaternion.identity,
          ProceduralMap.Instance.GetBiomByPoint(GameBuildings.halls[0].CachedTransform.position), 
          true, 
          false
        );
        cellObject.Place(human);
        // The F11+Pad6 caller ignores the returned human.
        return human;
    }
}
