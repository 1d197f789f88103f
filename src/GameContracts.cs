using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

/// <summary>
/// Holds the delivery contracts of all cities, offered and accepted. The list is saved with the
/// game (LoadSaveManager) and emptied when a game is reset; the contract screens read it.
/// </summary>
public class GameContracts : MonoBehaviour
{
	/// <summary>
	/// Names of the companies that give contracts, as localization terms or plain text; a
	/// contract's companyIdx indexes this array.
	/// </summary>
	public string[] companyNames = new string[0];

	public List<Contract> contractList = new List<Contract>();

	public static GameContracts Instance;

	private void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// An index outside companyNames gives an empty name. A term missing from the language sources
	/// is shown as written.
	/// </summary>
	public static string GetCompanyName(int companyIdx)
	{
		if (Instance == null || companyIdx < 0 || companyIdx >= Instance.companyNames.Length)
		{
			return string.Empty;
		}
		return ScriptLocalization.Get(Instance.companyNames[companyIdx]);
	}

	/// <summary>
	/// False once the contract was removed, e.g. after it was fulfilled, so the screens drop its
	/// slot.
	/// </summary>
	public static bool ContractExist(Contract contract)
	{
		return Instance != null && Instance.contractList.Contains(contract);
	}

	public static void RemoveContract(Contract contract)
	{
		if (Instance == null)
		{
			return;
		}
		Instance.contractList.Remove(contract);
	}

	public static void Reset()
	{
		if (Instance == null)
		{
			return;
		}
		Instance.contractList.Clear();
	}
}
