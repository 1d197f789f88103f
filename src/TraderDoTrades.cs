/*
 * Behavior tree action that settles all trades of the trader's hall in one update. Sell entries
 * first take goods from the city, pay the sell price per unit and call AdjustTradePrice with -1
 * per unit. Buy entries then buy one unit per pass in turn while money stays above the game-over
 * threshold, and buy prices are adjusted by the bought amounts only after buying ends. Finished
 * entries are removed and their trade slots reset, and active buy entries update their transports.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Wagon")]
[TaskDescription("Do trades")]
public class TraderDoTrades : BasicActionTask {
	public BehaviorDesigner.Runtime.SharedObject traderObject;

	private TraderWagon wagon;
    /// <summary>
    /// Snapshot of sendResources for the sell pass, so entries can be removed from the hall's list
    /// during the loop.
    /// </summary>
    private List<GameSendResource> tmpSendResources = new List<GameSendResource>();
    /// <summary>
    /// Buy entries finished during the buy loop; they are removed only after prices are adjusted,
    /// so their amountToTrade still counts.
    /// </summary>
    private List<GameSendResource> sendResourcesToRemove = new List<GameSendResource>();

    public override void OnAwake(){
		wagon = (TraderWagon)traderObject.Value;
	}
	
	public override TaskStatus TaskUpdate() {
        // Sell income is summed first and added to Money in one step before buying starts, so it
        // can fund the purchases.
        int money = 0;
        //make trade and if needed decrease amount or remove it
        tmpSendResources.Clear();
        for (int i = 0; i < wagon.toHall.sendResources.Count; i++)
            tmpSendResources.Add(wagon.toHall.sendResources[i]);
		for(int i = 0; i < tmpSendResources.Count; i++)
        {
			GameSendResource sendResource = tmpSendResources[i];
            if (sendResource.pause)
                continue;
            if (!sendResource.BuyResource)
            {
				// Up to SendAmount is taken and the truncated amount drives both payment and what
				// remains, e.g. SendAmount 10 with 6 in stock pays six times sellPrice and leaves
				// 4.
				int takenAmount = (int)wagon.toHall.TakeAmountFromCity(sendResource.SendAmount, 0, sendResource.ResourceType);
                // The price is read once, so every unit of this entry pays the same price even
                // though each unit adjusts it.
                int sellPrice = GameManager.GetSellTradePrice(sendResource.ResourceType); 
                for (int x = 0; x < takenAmount; x++) {
                    money += sellPrice;
                    GameManager.AdjustTradePrice(sendResource.ResourceType, -1);
                }
                // Forever entries keep their SendAmount, so here they are removed only if it is
                // already zero or less.
                if (!sendResource.sendForever)
                {
                    sendResource.SendAmount -= takenAmount;
                }

				if (sendResource.SendAmount <= 0)
                {
					HallUI.ResetTradeSlotBySendResource(sendResource);
                    wagon.toHall.sendResources.Remove(sendResource);
                }
            }
        }
        // add all income money from the trade
        GameManager.Money += money;
        // check if buy trade can be made
        // reset amount to trade, update transports
        for (int i = 0; i < wagon.toHall.sendResources.Count; i++) {
			GameSendResource sendResource = wagon.toHall.sendResources[i];
            // amountToTrade counts units bought in this update and is reset for every entry, sell
            // entries included.
            sendResource.amountToTrade = 0;
        }
        bool noTradeDone = false;
        sendResourcesToRemove.Clear();
        // go through sendResources, and perform the trade while we have money left
        while (GameManager.Money > GameManager.Instance.gameOverMoney && !noTradeDone) {
            noTradeDone = true;
            for (int i = 0; i < wagon.toHall.sendResources.Count; i++) {
                GameSendResource sendResource = wagon.toHall.sendResources[i];
                if (sendResource.pause)
                    continue;
                if (sendResource.BuyResource)
                {
                    StorageSlot storageSlot = wagon.toHall.GetStorageSlotByIndex(sendResource.storageSlotIdx);
                    // buy until the end amount (send amount or full storage) is reached 
                    int buyAmount = sendResource.sendForever ? (int)sendResource.SendAmount - sendResource.amountToTrade : (int)sendResource.SendAmount;
                    // Skips an entry with nothing left to buy, a slot holding another resource, or
                    // a forever entry whose slot already holds at least SendAmount, e.g. 20 stored
                    // for a target of 20.
                    if (buyAmount == 0 || (storageSlot != null && storageSlot.ResourceType != sendResource.ResourceType) || (storageSlot != null && sendResource.sendForever && (int)storageSlot.Amount >= (int)sendResource.SendAmount))
						continue;
                    
					int buyPrice = GameManager.GetBuyTradePrice(sendResource.ResourceType);
					// check if there is enought money to buy the item
                    if (GameManager.Money - buyPrice <= GameManager.Instance.gameOverMoney)
                        continue;

                    noTradeDone = false;
                    GameManager.Money -= buyPrice;
                    wagon.toHall.AddResource(null, sendResource.ResourceType.entityType, 1, sendResource.ResourceType.defaultSlotType, sendResource.storageSlotIdx);
                    sendResource.amountToTrade++;
                    if (!sendResource.sendForever) {
                        sendResource.SendAmount--;
                    }

					if (sendResource.SendAmount <= 0)
                    {
                        sendResourcesToRemove.Add(sendResource);
                    }
                }
            }
        }
        // adjust trade price, done after trading, otherwise if resource enough buy price would become max
        for (int i = 0; i < wagon.toHall.sendResources.Count; i++) {
            GameSendResource sendResource = wagon.toHall.sendResources[i];
            // Sell entries were reset to 0 above, so only bought units move prices here; sell
            // adjustments were already made per unit.
            GameManager.AdjustTradePrice(sendResource.ResourceType, sendResource.amountToTrade);
        }
        // remove done trades
        for (int i = 0; i < sendResourcesToRemove.Count; i++) {
            GameSendResource sendResource = sendResourcesToRemove[i];
            HallUI.ResetTradeSlotBySendResource(sendResource);
            wagon.toHall.sendResources.Remove(sendResource);
        }

        // Runs after removals, so only remaining active buy entries update their transports.
        for (int i = 0; i < wagon.toHall.sendResources.Count; i++) {
			GameSendResource sendResource = wagon.toHall.sendResources[i];

            if (sendResource.pause)
                continue;

            if (sendResource.BuyResource) 
                sendResource.UpdateTransports();
        }
        return TaskStatus.Success;
	}
}
