/*
 * Parses a comma-separated config such as "1,500": mode 1 becomes bettingMode and is active, and
 * 500 becomes bettingAmount. Mode 2 marks the config inactive and leaves bettingMode at its
 * default.
 */
using UnityEngine;

public class PVPModeConfig
{
		public BettingMode bettingMode;
		public int bettingAmount;
		public bool isActive;
        public string[] ranges;

		public PVPModeConfig(string s)
		{
            string[] splits = s.Split(',');
			ranges = splits;
			string _betting_mode	= splits[0];
			string _bettingamount	= splits[1];

			int mode = int.Parse(_betting_mode);
			if(mode == 2)
			{
				isActive= false;
			}else
			{
				isActive = true;
				bettingMode = (BettingMode)mode;
				
			}
			bettingAmount = int.Parse(_bettingamount);
			
		}
}
