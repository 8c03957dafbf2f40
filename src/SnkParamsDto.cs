/*
 * Export parameters fixed at construction through init setters: the SNK period, report number, two
 * SNK numbers and a sign-reversal flag, plus a per-instance cancellation source.
 */
using System;
using System.Threading;

namespace Client_App.ViewModels;

/// <summary>
/// Параметры экспорта СНК
/// </summary>
public class SnkParamsDto
{
	private readonly CancellationTokenSource _cts = new();

	public DateOnly FirstSnkDate { get; init; }

	public DateOnly EndSnkDate { get; init; }

	public int RegNoRep { get; init; }

	public bool ReverseXSigns { get; init; }

	public int Snk1 { get; init; }

	public int Snk2 { get; init; }

	public CancellationTokenSource GetCancellationTokenSource() => _cts;
}
