/*
 * Behavior task that, every tick seconds, may infect a human who has no disease yet. A dead body
 * gets cholera once its deathTime exceeds 120 and cholera's infection delay has passed. A living
 * human draws from a shuffle bag of flu outcomes, and the bag is rebuilt whenever accommodation
 * changes. The task always returns Running.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskDescription("Calculate the human diseases")]
[TaskCategory("HoW")]
public class HumanDiseases : BasicActionTask 
{
	public SharedObject humanObject;

	public SharedFloat tick;
	Human human;

	ShuffleBag<bool> fluBag;

	float time;
	float lastAccommodation;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// Once any disease is set, the timer stops and no further infection is rolled.
		if(human.disease != HumanDiseaseType.None)
			return TaskStatus.Running;
		
		if(time >= tick.Value)
		{
			if(human.IsDead)
			{
				if(human.deathTime > 120)
				{
					var cholera = GameManager.Instance.GetDiseaseByType(HumanDiseaseType.Cholera);
					if(GameManager.GameTimeGone > cholera.infectionDelay)
					{
						human.disease = HumanDiseaseType.Cholera;
						human.deathReason = DeathReason.Disease;
						human.flies.SetActive(true);
					}
				}
			}else{

				var flu = GameManager.Instance.GetDiseaseByType(HumanDiseaseType.Flu);
				if(GameManager.GameTimeGone > flu.infectionDelay)
				{
					// The bag is built on first use and rebuilt when accommodation changes,
					// because its odds depend on accommodation.
					if(fluBag == null || lastAccommodation != human.Accommodation)
					{
						CreateShuffleBags();
					}
					if(fluBag.GetValue())
					{
						human.disease = HumanDiseaseType.Flu;
						human.deathReason = DeathReason.Disease;
						human.AddIcon(GameManager.Instance.GetDiseaseByType(human.disease).type.ToString());
					}
				}
			}
			time = 0;
		}

		time += UnityEngine.Time.deltaTime;

		return TaskStatus.Running;	
	}

	void CreateShuffleBags()
	{
		if(fluBag == null)
			fluBag = new ShuffleBag<bool>();
		else
			fluBag.EmptyTheBag();

		// The bag holds 1000 entries, and rate of them are true. Example: an infection rate of 0.5
		// and an accommodation of 20 give 10 true and 990 false.
		int rate = (int)(GameManager.Instance.GetDiseaseByType(HumanDiseaseType.Flu).GetInfectionRate() * human.Accommodation);
		fluBag.AddValue(true,rate);
		fluBag.AddValue(false,1000-rate);
		lastAccommodation = human.Accommodation;
	}
}
