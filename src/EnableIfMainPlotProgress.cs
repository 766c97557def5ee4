/*
 * Enables the target only while the main plot progress from PersistenceManager lies in a window
 * bounded by the progress values mapped from isAfter and isBefore.
 */
using UnityEngine;

[AddComponentMenu("Utility/Enable If/Main Plot Progress")]
public class EnableIfMainPlotProgress : EnableIf
{
	public BulletManager.AmmoType isAfter = BulletManager.AmmoType.Empty;
	public BulletManager.AmmoType isBefore = BulletManager.AmmoType.Empty;

	protected override bool ShouldEnable()
	{
		if(!base.ShouldEnable())
		{
			return false;
		}

		bool ret = false;
		int curMainPlotProgress = PersistenceManager.GetMainPlotProgress();
		int afterProgress = 0;

		// Only ammo types strictly between the UnfiredTypes and FiredTypes markers map to
		// progress; any other type leaves its bound open, at 0 for after and 65535 for before.
		if (isAfter > BulletManager.AmmoType.UnfiredTypes && isAfter < BulletManager.AmmoType.FiredTypes)
		{
			afterProgress = PersistenceManager.AmmoTypeToPlotProgress(isAfter);
		}

		int beforeProgress = 65535;

		if (isBefore > BulletManager.AmmoType.UnfiredTypes && isBefore < BulletManager.AmmoType.FiredTypes)
		{
			beforeProgress = PersistenceManager.AmmoTypeToPlotProgress(isBefore);
		}

		// ret means disable. With after 3 and before 7, progress 3 to 6 enables; if after is not
		// below before, the window wraps, so after 10 and before 5 enable below 5 or from 10 up.
		if (afterProgress < beforeProgress)
		{
			if (curMainPlotProgress < afterProgress)
			{
				ret = true;
			}

			if (curMainPlotProgress >= beforeProgress)
			{
				ret = true;
			}
		}
		else
		{
			ret = true;

			if ((curMainPlotProgress < beforeProgress) || (curMainPlotProgress >= afterProgress))
			{
				ret = false;
			}
		}


		return !ret;
	}
}
