/*
 * Formats a DateTime in the en-US default pattern by briefly swapping the thread culture and
 * restoring it.
 */
using System;
using System.Threading;
using System.Globalization;

public class UtilsVarious {
	public static string GetEnglishDateTimeString(DateTime dateTime) {
		CultureInfo previousCulture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
		string returnString = dateTime.ToString();
		Thread.CurrentThread.CurrentCulture = previousCulture;
		return returnString;
	}
}
