using System;

using UnityEngine;

[Serializable]
public partial class EnableObjectOnDates : MonoBehaviour {

	//start date
	[Header("Start Date")]
	[Range(1, 12)]
	public int startMonth;
	[Range(1, 31)]
	public int startDay;
	public int startYear;

	//end date
	[Header("End Date")]
	[Range(1, 12)]
	public int endMonth;
	[Range(1, 31)]
	public int endDay;
	public int endYear;

	/// <summary>
	/// The object is shown only when the clock is inside the date window. This check runs once, at
	/// Start.
	/// </summary>
	public virtual void Start() {
		DateTime currDate = DateTime.Now;
		// When both years are left at 0, the window uses the current year, so it repeats every
		// year; a window across New Year began last year, or ends next year.
		if((startYear == 0) && (endYear == 0)) {
			startYear = currDate.Year;
			endYear = currDate.Year;
			if(endMonth*100 + endDay < startMonth*100 + startDay) {
				if(DateTime.Compare(currDate, new DateTime(endYear, endMonth, endDay)) <= 0) startYear--;
				else endYear++;
			}
		}
		DateTime startDate = new DateTime(startYear, startMonth, startDay);
		DateTime endDate = new DateTime(endYear, endMonth, endDay);
		// Both dates fall at midnight. The start date is exclusive and the end date is midnight at
		// the start of the end day. For example, days 10 to 12 show the object on days 10 and 11.
		gameObject.SetActive((DateTime.Compare(currDate, startDate) > 0) && (DateTime.Compare(currDate, endDate) <= 0));
	}

}
