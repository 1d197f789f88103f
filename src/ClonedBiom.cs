/// <summary>
/// Pairs a biome with an MB2_TextureBakeResults file.
/// </summary>
public class ClonedBiom {
	public Biome biom;
	public MB2_TextureBakeResults resultFile;
}
