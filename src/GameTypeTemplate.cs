using System;

/// <summary>
/// Base of the templates a game type is spawned from (see GameEntityTypeTemplate).
/// </summary>
[Serializable]
public class GameTypeTemplate
{
}
