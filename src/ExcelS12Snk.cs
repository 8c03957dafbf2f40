using System;
using Client_App.Resources.Static.ExcelExportRD;

namespace Models.Forms.Management.P2;

/// <summary>
/// Строка СНК формы S12 по версии её создания
/// </summary>
public class ExcelS12Snk
{
	public int Id { get; set; }

	public int RepsId { get; set; }

	public string FormNum { get; set; } = "";

	public DateOnly F1 { get; set; }

	public DateTime CreationDate { get; set; } //дата создания снк

	public int Snk { get; set; } //№ снк

	public int? SprGroupParamNum { get; set; }

	public decimal F6 { get; set; }

	/// <summary>
	/// Only the sign changes: with reverseXSigns an F6 of 1.5 becomes -1.5. The group number is
	/// kept.
	/// </summary>
	public ExcelS12Stat ToStat(bool reverseXSigns) => new(SprGroupParamNum, reverseXSigns ? -F6 : F6);
}
