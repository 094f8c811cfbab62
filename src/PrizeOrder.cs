public class PrizeOrder
{
	/// <summary>
	/// Maps the order a prize was won in to its sprite number; there are 50 entries, so an index of
	/// 50 or more throws.
	/// </summary>
	private  static int[] prizeOrder = 
	{
	//	A			B			C			D			E			F			G			H			I			J
		0,			19,			35,			40,			27,			3,			43,			17,			31,			33,
		//	K			L			M			N			O			P			Q			R			S			T
		37,			13,			46,			26,			8,			39,			28,			10,			9,			4,
		//	U			V			W			X			Y			Z			AA			AB			AC			AD
		44,			16,			7,			23,			29,			25,			2,			42,			24,			18,
		//	AE			AF			AG			AH			AI			AJ			AK			AL			AM			AN
		48,			36,			22,			38,			20,			1,			49,			45,			32,			6,
		//	AO			AP			AQ			AR			AS			AT			AU			AV			AW			AX
		30,			47,			5,			14,			15,			12,			41,			21,			34,			11
	};

  public static string GetPrizeSpriteName(int index)
  {
    // Numbers are zero-padded to three digits, e.g. 7 gives "ss_puzzlebox_prize_007".
    return "ss_puzzlebox_prize_" + prizeOrder[index].ToString("000");
  }
}
