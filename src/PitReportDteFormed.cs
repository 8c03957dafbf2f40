/*
 * One date on which a report, identified by form id and report id, was formed.
 */
using System;

namespace Models.Forms.Management;

/// <summary>
/// Дата формирования отчета
/// </summary>
public class PitReportDteFormed
{
	public int Id { get; set; }

	public string FormId { get; set; } = "";

	public int RepsId { get; set; }

	public DateOnly CreationDate { get; set; }
}
