/*
 * Drives one transport cargo slot in a route post's UI: it lets the player pick a resource, choose
 * whether it is loaded or unloaded, and set the per-stop amount and a stock level through two
 * sliders. The slot holds its state in a GameTransportResource and redraws itself from that in
 * Render. Slider callbacks write the clamped value back into the resource, show a live tooltip and
 * raise events. Veto events (OnCanSetResource, OnCanToggleLoadType) are asked before a resource or
 * direction changes. A left click flips load and unload, and any other press resets the slot.
 */
using I2.Loc;
using System;
using System.Text;
using UnityEngine;

public class TransportSlotItem : WoodenSlotItem
{
    public delegate bool OnCanChangeEvent(TransportSlotItem i);

    public delegate bool OnCanSetResourceEvent(TransportSlotItem i, ResourceType type, bool leaveResource);

    public delegate void OnChangeEvent(TransportSlotItem i);

    /// <summary>
    /// Static, so every slot instance shares these two buffers; each use clears them with Length =
    /// 0 before appending.
    /// </summary>
    private static StringBuilder stringBuilder = new StringBuilder();

    private static StringBuilder stringBuilder2 = new StringBuilder();

    /// <summary>
    /// Building whose hall stock is read for the storage slider range and tooltip counts, and which
    /// is handed to the resource picker and to Reset.
    /// </summary>
    public Building building;

    public int slotIdx;

    public GameTransportResource transportResource;

    public TransportRoutePost routePost;

    public GameObject loadButton;

    public GameObject unloadButton;

    public GameObject greyButton;

    /// <summary>
    /// When set, the slot belongs to another route: clicks do nothing, the amount slider is not
    /// synced in Render, and the hover tooltip names the owning route.
    /// </summary>
    public bool otherRoute;

    public UISlider StorageSlider;

    public UISlider StorageBackgroundSlider;

    public UILabel storageAmountLabel;

    public GameObject storageAmountUI;

    public GUILocTooltip storageGlasTooltip;

    public GUILocTooltip amountGlasTooltip;

    public GUILocTooltip amountLabelTooltip;

    public GUILocTooltip storageLabelTooltip;

    public event OnChangeEvent OnReset;

    public event OnChangeEvent OnAdd;

    /// <summary>
    /// Asked before a resource is assigned; returning false cancels SetResourceFromGUI with no
    /// change.
    /// </summary>
    public event OnCanSetResourceEvent OnCanSetResource;

    public event OnChangeEvent OnAmountSliderChanged;

    public event OnChangeEvent OnStorageSliderChanged;

    public event OnChangeEvent OnAmountSliderDragFinished;

    public event OnChangeEvent OnStorageSliderDragFinished;

    public event OnChangeEvent OnToggleLoadType;

    /// <summary>
    /// Asked before the load direction flips; returning false cancels ToggleLoadType.
    /// </summary>
    public event OnCanChangeEvent OnCanToggleLoadType;

    protected void Awake ()
    {
        // Starts empty, so the first Render shows blank wood with the add buttons.
        transportResource = null;
        // onDragFinished is assigned, replacing any earlier handler, while onChange handlers are
        // added to the existing list.
        AmountSlider.onDragFinished = AmountSliderDragFinished;
        StorageSlider.onDragFinished = StorageSliderDragFinished;
        EventDelegate.Add (AmountSlider.onChange, SliderValueChanged);
        EventDelegate.Add (StorageSlider.onChange, StorageSliderValueChanged);
    }

    public override void SetResourceFromGUI (ResourceType resType, bool unloadResource = false)
    {
        // A veto leaves the slot untouched and raises no OnAdd.
        if (!OnCanSetResource (this, resType, unloadResource)) {
            return;
        }
        // A new resource starts at amount 2 with the requested direction. When only the type
        // changes, the existing object is kept, and this code sets no new unload flag or amount.
        if ((transportResource == null) || (transportResource.ResourceType == null)) {
            transportResource = new GameTransportResource (resType.entityType);
            transportResource.UnloadResource = unloadResource;
            transportResource.Amount = 2f;
            transportResource.cachedBuilding = building;
        } else if (transportResource.ResourceType.entityType != resType.entityType) {
            transportResource.SetResource (resType.entityType);
        }
        Render ();
        OnAdd (this);
    }

    public void SliderValueChanged ()
    {
        if (transportResource == null) {
            return;
        }
        // Slider position 0–1 maps to 0–50. For example, 0.37 gives 18.5, which SetValue truncates
        // to 18, and it snaps the slider back to 0.36.
        float value = 50f * UIProgressBar.current.value;
        SetValue (value);
        int storageResourceAmount = building.GetHall ().GetStorageResourceAmount (transportResource.ResourceType.entityType);
        stringBuilder.Length = 0;
        // Loading shows the stock, the stock target and the load summary. Unloading shows the
        // unload amount instead of the target.
        if (!transportResource.UnloadResource) {
            stringBuilder.AppendLine (string.Format (ScriptLocalization.Get ("menu/transport/amount_in_stock"), storageResourceAmount, transportResource.ResourceType.TranslatedNamePlural));
            stringBuilder.AppendLine (string.Format (ScriptLocalization.Get ("menu/transport/amount_load"), transportResource.StorageAmount, transportResource.ResourceType.TranslatedNamePlural));
            stringBuilder.AppendLine ();
            stringBuilder.AppendLine (string.Format (ScriptLocalization.Get ("menu/transport/amount_load_info_desc"), transportResource.Amount, transportResource.ResourceType.TranslatedNamePlural, transportResource.StorageAmount));
            GameTooltip.Show (AmountSlider.thumb.gameObject, string.Format (ScriptLocalization.Get ("menu/transport/amount"), transportResource.ResourceType.TranslatedNamePlural), stringBuilder.ToString ().Trim ());
        } else {
            stringBuilder.AppendLine (string.Format (ScriptLocalization.Get ("menu/transport/amount_in_stock"), storageResourceAmount, transportResource.ResourceType.TranslatedNamePlural));
            stringBuilder.AppendLine (string.Format (ScriptLocalization.Get ("menu/transport/amount_unload"), transportResource.Amount, transportResource.ResourceType.TranslatedNamePlural));
            stringBuilder.AppendLine ();
            stringBuilder.AppendLine (string.Format (ScriptLocalization.Get ("menu/transport/amount_unload_info_desc"), transportResource.Amount, transportResource.ResourceType.TranslatedNamePlural, transportResource.StorageAmount));
            GameTooltip.Show (AmountSlider.thumb.gameObject, string.Format (ScriptLocalization.Get ("menu/transport/amount"), transportResource.ResourceType.TranslatedNamePlural), stringBuilder.ToString ().Trim ());
        }
        OnAmountSliderChanged (this);
    }

    public void StorageSliderValueChanged ()
    {
        if (transportResource == null) {
            return;
        }
        int storageResourceAmount = building.GetHall ().GetStorageResourceAmount (transportResource.ResourceType.entityType);
        // The slider range is at least 200 and grows with the hall stock. For example, stock 80
        // gives max 200, so 0.5 means 100; stock 350 gives max 350, so 0.5 means 175.
        int sliderMax = (storageResourceAmount < 200) ? 200 : storageResourceAmount;
        float value = sliderMax * UIProgressBar.current.value;
        SetStorageValue (value);
        stringBuilder.Length = 0;
        stringBuilder.AppendLine (string.Format (ScriptLocalization.Get ("menu/transport/amount_in_stock"), storageResourceAmount, transportResource.ResourceType.TranslatedNamePlural));
        stringBuilder.AppendLine (string.Format (ScriptLocalization.Get ("menu/transport/amount_load"), transportResource.StorageAmount, transportResource.ResourceType.TranslatedNamePlural));
        stringBuilder.AppendLine ();
        stringBuilder.AppendLine (string.Format (ScriptLocalization.Get ("menu/transport/amount_load_info_desc"), transportResource.Amount, transportResource.ResourceType.TranslatedNamePlural, transportResource.StorageAmount));
        GameTooltip.Show (StorageSlider.thumb.gameObject, string.Format (ScriptLocalization.Get ("menu/transport/amount_city"), transportResource.ResourceType.TranslatedNamePlural), stringBuilder.ToString ().Trim ());
        OnStorageSliderChanged (this);
    }

    public void SetValue (float value)
    {
        // The amount is kept in 1–50; a zero amount cannot be set through the slider.
        transportResource.Amount = Mathf.Clamp ((int)value, 1, 50);
        amountLabel.text = (transportResource.UnloadResource ? ("-" + transportResource.Amount.ToString ()) : ("+" + transportResource.Amount.ToString ()));
        // Writing back the normalized value snaps the thumb to the whole-number amount.
        AmountSlider.value = transportResource.Amount / 50f;
    }

    public void SetStorageValue (float value)
    {
        int storageResourceAmount = building.GetHall ().GetStorageResourceAmount (transportResource.ResourceType.entityType);
        int sliderMax = (storageResourceAmount < 200) ? 200 : storageResourceAmount;
        // The target is kept in 0 up to the current slider max, recomputed from live stock on each
        // call.
        transportResource.StorageAmount = Mathf.Clamp ((int)value, 0, sliderMax);
        storageAmountLabel.text = ">" + transportResource.StorageAmount.ToString ();
        StorageSlider.value = transportResource.StorageAmount / sliderMax;
    }

    public void AmountSliderDragFinished ()
    {
        GameTooltip.Hide (false);
        OnAmountSliderDragFinished (this);
    }

    public void StorageSliderDragFinished ()
    {
        GameTooltip.Hide (false);
        OnStorageSliderDragFinished (this);
    }

    public void AddTake ()
    {
        if (WorldEventHandler.Instance.ResourcePicker.Active) {
            WorldEventHandler.Instance.ResourcePicker.TryStop (true);
        }
        // In NGUI, touch id -1 is the left mouse button, so only a left click opens the picker.
        // Any running picker is stopped first in every case.
        if (UICamera.currentTouchID == -1) {
            // AddTake sets this flag to false and AddLeave sets it to true before opening the same
            // picker with this slot.
            temporaryBuyResource = false;
            GUIManager.ResourcePickerBuilding = building;
            GUIManager.ResourcePickerType = ResourcePickerType.Transport;
            WorldEventHandler.Instance.ResourcePicker.TryStart (this);
        }
    }

    public void AddLeave ()
    {
        if (WorldEventHandler.Instance.ResourcePicker.Active) {
            WorldEventHandler.Instance.ResourcePicker.TryStop (true);
        }
        if (UICamera.currentTouchID == -1) {
            temporaryBuyResource = true;
            GUIManager.ResourcePickerBuilding = building;
            GUIManager.ResourcePickerType = ResourcePickerType.Transport;
            WorldEventHandler.Instance.ResourcePicker.TryStart (this);
        }
    }

    public void Render ()
    {
        // With no resource, all three add buttons are shown over blank wood.
        if (transportResource == null) {
            RenderBlankWood ();
            unloadButton.SetActive (true);
            loadButton.SetActive (true);
            greyButton.SetActive (true);
            return;
        }
        RenderSprite (IconSprite, transportResource.ResourceType.SpriteIcon);
        amountBackground.SetActive (true);
        if (!glassBackground.activeInHierarchy) {
            glassBackground.SetActive (true);
        }
        if (!AmountSlider.gameObject.activeInHierarchy) {
            AmountSlider.gameObject.SetActive (true);
        }
        amountLabel.cachedGameObject.SetActive (true);
        cargoBox.SetActive (true);
        unloadButton.SetActive (false);
        loadButton.SetActive (false);
        greyButton.SetActive (false);
        RenderBackground ();
        amountLabel.text = (transportResource.UnloadResource ? ("-" + transportResource.Amount.ToString ()) : ("+" + transportResource.Amount.ToString ()));
        // A slot owned by another route leaves its amount slider where it is.
        if (!otherRoute) {
            AmountSlider.value = transportResource.Amount / 50f;
        }
        int storageResourceAmount = building.GetHall ().GetStorageResourceAmount (transportResource.ResourceType.entityType);
        // The foreground shows the target against max(200, stock). The background shows the stock
        // itself, capped at full. For example, stock 80 gives background 0.4.
        StorageSlider.value = ((storageResourceAmount >= 200) ? (transportResource.StorageAmount / storageResourceAmount) : (transportResource.StorageAmount / 200f));
        StorageBackgroundSlider.value = ((storageResourceAmount >= 200) ? 1f : (storageResourceAmount / 200f));
        storageLabelTooltip.topic = string.Format (ScriptLocalization.Get ("menu/transport/amount_city"), transportResource.ResourceType.TranslatedNamePlural);
        storageGlasTooltip.topic = string.Format (ScriptLocalization.Get ("menu/transport/amount_city"), transportResource.ResourceType.TranslatedNamePlural);
        // stringBuilder holds the stock and target lines, and stringBuilder2 holds the stock and
        // load summary. Both are reused below for the different tooltips.
        stringBuilder.Length = 0;
        stringBuilder.AppendLine (string.Format (ScriptLocalization.Get ("menu/transport/amount_in_stock"), storageResourceAmount, transportResource.ResourceType.TranslatedNamePlural));
        stringBuilder.AppendLine (string.Format (ScriptLocalization.Get ("menu/transport/amount_load"), transportResource.StorageAmount, transportResource.ResourceType.TranslatedNamePlural));
        stringBuilder.AppendLine ();
        stringBuilder2.Length = 0;
        stringBuilder2.AppendLine (string.Format (ScriptLocalization.Get ("menu/transport/amount_in_stock"), storageResourceAmount, transportResource.ResourceType.TranslatedNamePlural));
        stringBuilder2.AppendLine (string.Format (ScriptLocalization.Get ("menu/transport/amount_load_info_desc"), transportResource.Amount, transportResource.ResourceType.TranslatedNamePlural, transportResource.StorageAmount));
        stringBuilder2.AppendLine ();
        storageGlasTooltip.description = stringBuilder.ToString () + ScriptLocalization.Get ("menu/transport/amount_city_desc");
        if (!transportResource.UnloadResource) {
            amountGlasTooltip.description = stringBuilder2.ToString () + ScriptLocalization.Get ("menu/transport/amount_load_desc");
            amountLabelTooltip.description = stringBuilder.ToString () + string.Format (ScriptLocalization.Get ("menu/transport/amount_load_info_desc"), transportResource.Amount, transportResource.ResourceType.TranslatedNamePlural, transportResource.StorageAmount);
            amountLabelTooltip.topic = ScriptLocalization.Get ("menu/transport/amount_load_title");
            amountGlasTooltip.topic = ScriptLocalization.Get ("menu/transport/amount_load_title");
            storageLabelTooltip.description = amountLabelTooltip.description;
            storageAmountLabel.text = ">" + transportResource.StorageAmount.ToString ();
        } else {
            amountLabelTooltip.topic = ScriptLocalization.Get ("menu/transport/amount_unload_title");
            amountGlasTooltip.topic = ScriptLocalization.Get ("menu/transport/amount_unload_title");
            // In unload mode the buffer is rebuilt to show the unload amount instead of the stock
            // target.
            stringBuilder.Length = 0;
            stringBuilder.AppendLine (string.Format (ScriptLocalization.Get ("menu/transport/amount_in_stock"), storageResourceAmount, transportResource.ResourceType.TranslatedNamePlural));
            stringBuilder.AppendLine (string.Format (ScriptLocalization.Get ("menu/transport/amount_unload"), transportResource.Amount, transportResource.ResourceType.TranslatedNamePlural));
            stringBuilder.AppendLine ();
            amountGlasTooltip.description = stringBuilder.ToString () + ScriptLocalization.Get ("menu/transport/amount_unload_desc");
            amountLabelTooltip.description = stringBuilder.ToString () + string.Format (ScriptLocalization.Get ("menu/transport/amount_unload_info_desc"), transportResource.Amount, transportResource.ResourceType.TranslatedNamePlural, transportResource.StorageAmount);
            storageLabelTooltip.description = amountLabelTooltip.description;
        }
        // The stock target widget only applies to loading, so it is hidden while unloading.
        if (!transportResource.UnloadResource) {
            storageAmountUI.SetActive (true);
        } else {
            storageAmountUI.SetActive (false);
        }
    }

    public void DisableLoad (bool disable)
    {
        // A true argument hides the unload button object; DisableUnLoad below does the same for
        // the load button.
        unloadButton.SetActive (!disable);
    }

    public void DisableUnLoad (bool disable)
    {
        loadButton.SetActive (!disable);
    }

    public override void RenderBlankWood (string spriteName = "")
    {
        // The target widget is hidden before the base class blanks the slot.
        storageAmountUI.SetActive (false);
        base.RenderBlankWood (spriteName);
    }

    private void RenderBackground ()
    {
        if (transportResource == null) {
            return;
        }
        // Green marks loading and red marks unloading, on both the sprite and the button's normal
        // state.
        if (!transportResource.UnloadResource) {
            RenderSprite (bgSprite, "icon_bg_green");
            bgButton.normalSprite = "icon_bg_green";
        } else {
            RenderSprite (bgSprite, "icon_bg_red");
            bgButton.normalSprite = "icon_bg_red";
        }
    }

    public void Reset ()
    {
        transportResource.Reset (building);
        OnReset (this);
    }

    public void ToggleLoadType ()
    {
        if (!OnCanToggleLoadType (this)) {
            return;
        }
        // Render and OnToggleLoadType run before the target is zeroed, so they still see the old
        // StorageAmount when switching to unload.
        transportResource.UnloadResource = !transportResource.UnloadResource;
        Render ();
        OnToggleLoadType (this);
        if (transportResource.UnloadResource) {
            transportResource.StorageAmount = 0f;
        }
    }

    /// <summary>
    /// NGUI click handler. An empty slot or one owned by another route ignores clicks. A left click
    /// (id -1) toggles direction, and any other press resets the slot.
    /// </summary>
    protected void OnClick ()
    {
        if (transportResource == null) {
            return;
        }
        if (otherRoute) {
            return;
        }
        if (UICamera.currentTouchID == -1) {
            ToggleLoadType ();
        } else {
            Reset ();
        }
    }

    private void OnTooltip (bool show)
    {
        if ((transportResource == null) || (transportResource.ResourceType == null)) {
            return;
        }
        if (show) {
            if (otherRoute) {
                // For a foreign slot, the message depends on whether its route post's route is the
                // one being edited.
                if (routePost.route == TransportRoutes.CurrentRoute) {
                    GameTooltip.Show (base.gameObject, ScriptLocalization.Get ("menu/transport/slotusedthisroute"));
                } else {
                    GameTooltip.Show (base.gameObject, string.Format (ScriptLocalization.Get ("menu/transport/slotusedotherroute"), routePost.route.routeName));
                }
            } else if (transportResource.UnloadResource) {
                GameTooltip.Show (base.gameObject, string.Format (ScriptLocalization.Get ("menu/transport/isunloading"), transportResource.ResourceType.TranslatedName), ScriptLocalization.Get ("menu/transport/isunloading_desc"));
            } else {
                GameTooltip.Show (base.gameObject, string.Format (ScriptLocalization.Get ("menu/transport/isloading"), transportResource.ResourceType.TranslatedName), ScriptLocalization.Get ("menu/transport/isloading_desc"));
            }
        } else {
            GameTooltip.Hide (false);
        }
    }

    public void Hide (bool hide = true)
    {
        base.gameObject.SetActive (!hide);
    }
}
