/// <summary>
/// How a container plays its children: None plays one child per play (the default for data that
/// does not say), Group plays the children one after another until the sequence is complete, and
/// Shuffle lets random selection forget earlier picks so that only immediate repeats are avoided.
/// </summary>
public enum AudioSequenceMode
{
	None,
	Group,
	Shuffle
}
