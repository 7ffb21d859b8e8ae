/*
 * Holds two static arrays of pipe-separated sample achievement records as fixed strings.
 */
using System;

public class TestAchievements {
	/// <summary>
	/// Each np entry splits into eleven fields on the pipe character; each nq entry splits into
	/// six.
	/// </summary>
	public static string[] np = new String[] {"0|enter name1|1|1|0|0|0|enter this is first achievement|na|AchievementCompleteIcon2|AchievementIncompleteIcon2" 
				,"1|enter name2|10|100|0|1|0|enter description|special item|AchievementCompleteIcon2|AchievementIncompleteIcon2" ,
				"2|enter name3|1|5|0|2|0|enter description|SPECIALITEM|AchievementCompleteIcon2|AchievementIncompleteIcon2",
				"3|enter name4|25|1|0|0|0|enter description|SPECIALITEM|AchievementCompleteIcon2|AchievementIncompleteIcon2"
			
	};
		
		
	public static string[] nq = new String[] { "2|test|enter name1|1|1|8/8/2012 1:57:33" ,
				"3|test|enter name2|100|1|8/4/2012 1:57:33"

	};
}
