using System;

namespace Models.Forms.Management;

/// <summary>
/// Показатель отчета на дату его формирования
/// </summary>
public class PitReportIndicator
{
	public int Id { get; set; }

	public int RepsId { get; set; }

	public DateOnly CreationDate { get; set; }

	public string IdTabl { get; set; } = "";

	public string ColGraph { get; set; } = "";

	public int Snk { get; set; }

	public decimal? Value { get; set; }
}
