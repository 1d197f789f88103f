/*
 * Saves a Contract as a fixed sequence of fields. Read consumes them in exactly the written order,
 * so both methods must change together.
 */
using UnityEngine;

public class ES2UserType_Contract : ES2Type
{
	public ES2UserType_Contract() : base(typeof(Contract))
	{
	}

	public override void Write(object obj, ES2Writer writer)
	{
		Contract contract = (Contract)obj;
		writer.Write<ContractType>(contract.type);
		writer.Write<ContractComplexity>(contract.complexity);
		writer.Write<int>(contract.forCityId);
		writer.Write<int>(contract.companyIdx);
		// A missing resource type is stored as None. Read turns None back into
		// null.
		writer.Write<EntityType>((!(contract.resType == null)) ? contract.resType.entityType : EntityType.None);
		writer.Write<int>(contract.amount);
		writer.Write<int>(contract.amountDelivered);
		writer.Write<int>(contract.payment);
		writer.Write<int>(contract.penalty);
		writer.Write<int>(contract.hoursToComplete);
		writer.Write<int>(contract.hoursOfferEnds);
		writer.Write<int>(contract.createdAtHour);
		writer.Write<int>(contract.acceptedAtHour);
		writer.Write<bool>(contract.accepted);
	}

	public override object Read(ES2Reader reader)
	{
		// C# evaluates constructor arguments left to right, so the first three reads take type,
		// complexity and forCityId in written order. The object initializer runs after the
		// constructor and reads companyIdx next.
		Contract contract=new Contract(
		   reader.Read<ContractType>(),
		   reader.Read<ContractComplexity>(),
		   reader.Read<int>())
		{
			companyIdx = reader.Read<int>()
		};
		// Reads the stored resource entity type and turns it back into a resource type, or null
		// when it is None.
		EntityType entityType = reader.Read<EntityType>();
		contract.resType = ((entityType != EntityType.None) ? GameResources.GetResourceTypeByEntityType(entityType) : null);
		contract.amount = reader.Read<int>();
		contract.amountDelivered = reader.Read<int>();
		contract.payment = reader.Read<int>();
		contract.penalty = reader.Read<int>();
		contract.hoursToComplete = reader.Read<int>();
		contract.hoursOfferEnds = reader.Read<int>();
		contract.createdAtHour = reader.Read<int>();
		contract.acceptedAtHour = reader.Read<int>();
		// accepted is the last field written, so it is also the last one read.
		contract.accepted = reader.Read<bool>();
		return contract;
	}
}
