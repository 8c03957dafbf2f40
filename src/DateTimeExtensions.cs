using System;

namespace Client_App.Extensions;

public static class DateTimeExtensions
{
	/// <summary>
	/// Дата без времени
	/// </summary>
	public static DateTime GetShortDate(this DateTime dateTime) => dateTime.Date;
}
