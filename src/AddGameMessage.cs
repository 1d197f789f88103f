/*
 * Posts a localized player message from a behavior tree task, rate-limited per message key and
 * entity. OnStart does all the work: message key plus entity id forms a GameMessages cooldown key,
 * and a counter delays each post; TaskUpdate only reports success.
 */
using BehaviorDesigner.Runtime.Tasks;
using I2.Loc;
using System.Linq;
using UnityEngine;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW"), TaskDescription("AddMessage to MessageList.")]
public class AddGameMessage : BasicActionTask {


    public SharedString message;
	public SharedString icon;
	public SharedString[] parameter;

	public SharedObject entityObject;
	public SharedVector3 position;

    public int afterTimes = 1;
    public SharedFloat coolDownTime;

    private GameEntity entity;

    private int times;

    public override void OnStart () {
		entity = (GameEntity) entityObject.Value;

		// Without an entity the id stays 0, so key "x" gives cooldown key "x0", while entity 12
		// gives "x12".
		int entityID = 0;
		if (entity != null)
			entityID = entity.EntityId;

		object[] parameters = parameter.Select(x => x.Value).ToArray();

		if (!GameMessages.OnCooldown(message.Value + entityID.ToString()))
        {
            // With afterTimes 1 and times 0, the first start only arms a 60-second cooldown; the
            // next start after it expires posts and resets times to 0.
            if (times < afterTimes)
            {
                GameMessages.SetCooldown(message.Value + entityID.ToString(), 60.0f);
                times += 1;
            } else {

                // This message is also gated by a player setting defaulting to 1 (shown); when
                // off, the cooldown and reset below still apply.
                if (message.Value == "buildings/messages/working_area_empty") {
                    if (PlayerPrefs.GetInt ("settings.message_types.work_area_empty", 1) == 1) {
                        if (entity != null) {
                            GameMessages.AddMessage (string.Format (ScriptLocalization.Get (message.Value), parameters), entity, icon.Value);
                        } else {
                            GameMessages.AddMessage (string.Format (ScriptLocalization.Get (message.Value), parameters), position.Value, icon.Value);
                        }
                    }
                } else if (entity != null) {
                    GameMessages.AddMessage (string.Format (ScriptLocalization.Get (message.Value), parameters), entity, icon.Value);
                } else {
                    GameMessages.AddMessage (string.Format (ScriptLocalization.Get (message.Value), parameters), position.Value, icon.Value);
                }

                GameMessages.SetCooldown(message.Value + entityID.ToString(), coolDownTime.Value);
                times = 0;
            }
        }
    }

	public override TaskStatus TaskUpdate () {
		return TaskStatus.Success;
	}
}
