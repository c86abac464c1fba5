using System.Collections.Generic;

/// <summary>
/// Stage scripts for controller_MeisanOutput2: pattern names, each followed by a wait in seconds. Later levels and
/// higher difficulties get more patterns, more bomb (B...) patterns and shorter waits.
/// </summary>
public class BattleStageDataManager {

	private static string[] patterns = new string[] {"AR","AL","BR","BL","C","D","E","F","GR","GL","HR","HL","IR","IL","JR","JL","KR","KL","LR","LL","MR","ML","NR","NL","OR","OL","PR","PL","QR","QL","RR","RL","SR","SL"};
	private static string[] bombPatterns = new string[] {"BAR","BAL","BBR","BBL","BC","BD","BE","BF","BGR","BGL","BHR","BHL","BIR","BIL","BJR","BJL","BKR","BKL","BLR","BLL","BMR","BML","BNR","BNL","BOR","BOL","BPR","BPL","BQR","BQL","BRR","BRL","BSR","BSL"};

	/// <summary>
	/// level is the region's prefNo, 0 to 46; the first levels use only the first patterns.
	/// </summary>
	public static string[] getDatas(int difficulty, int level) {
		List<string> datas = new List<string>();
		int count = 6 + level / 4 + difficulty * 2;
		float wait = System.Math.Max(1.0f, 3.0f - level * 0.04f - difficulty * 0.3f);
		int bombEvery = System.Math.Max(2, 6 - level / 10 - difficulty);
		int kinds = System.Math.Min(patterns.Length, 4 + level);
		for (int i = 0; i < count; i++) {
			if (i % bombEvery == bombEvery - 1) {
				datas.Add(bombPatterns[(i + level) % kinds]);
			} else {
				datas.Add(patterns[(i * 7 + level) % kinds]);
			}
			datas.Add(wait.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture));
		}
		return datas.ToArray();
	}

	/// <summary>
	/// The score that earns the third star.
	/// </summary>
	public static int getScoreEstimation(int difficulty, int level) {
		return (1000 + level * 100) * (difficulty + 1);
	}

	/// <summary>
	/// Bones for a clear; a first clear earns three times as many.
	/// </summary>
	public static int getClearMoney(int difficulty, int level, bool isFirstClear) {
		int money = 10 + level * 2 + difficulty * 10;
		return isFirstClear ? money * 3 : money;
	}
}
