/*
 * Reads SNK statistics for the Excel export from the database in three stages. Stage 0 collects
 * the distinct SNK creation dates in the requested F1 range. Each resulting ShortFormDTO date then
 * drives GetStatsS12ST_T12, which sums SummaryF6 per parameter group over every SNK up to that
 * date. GetZeroLineForStatT12 builds the reconciliation line from the report's TOTAL_ROW
 * indicators. Every call opens its own DBModel and takes the cancellation token from the
 * SnkParamsDto it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Client_App.ViewModels;
using Models.DBRealization;
using Microsoft.EntityFrameworkCore;
using Models.Forms.Management;
using Models.Forms.Management.P2;
using Avalonia.Controls;
using Client_App.Resources;
using DynamicData;
using DynamicData.Kernel;
using MsBox.Avalonia;
using Client_App.Resources.Static;
using Client_App.Resources.Static.ExcelExportRD;
using System.Threading;
using Client_App.Extensions;

namespace Client_App.Commands.AsyncCommands.ExcelExport.Snk;

/// <summary>
/// Базовый класс для экспорта СНК в Excel
/// задает структуру построения sheet
/// </summary>
public abstract partial class ExcelExportSnkBaseAsyncCommand : ExcelBaseAsyncCommand
{
	#region [Методы экспорта]
	/******* ЭТАП 0 ********/
	protected async Task<List<ShortFormDTO>> GetShortFormReportsDTO(int repsId, string formNum, SnkParamsDto snkParams)
	{
		//разбивка снк по датам их создания
		//dt определяет loDate и hiDate
		//dt новый
		await using DBModel db = new();
		var firstSnkDate = snkParams.FirstSnkDate;
		var endSnkDate = snkParams.EndSnkDate;
		CancellationTokenSource cts = snkParams.GetCancellationTokenSource();
		try
		{
			// F1 is bounded on both ends, so only SNKs inside [FirstSnkDate, EndSnkDate] add
			// dates. Distinct collapses rows that share a creation date into one DTO.
			var allSnkDates = await db.ExcelS12Snks
				.Where(x =>
					x.RepsId == repsId &&
					x.FormNum == formNum &&
					x.F1 >= firstSnkDate &&
					x.F1 <= endSnkDate)
				.AsNoTracking()
				.Select(x => x.CreationDate)
				.Distinct().ToListAsync(cancellationToken:cts.Token);
			var shortFormReportsDTO = allSnkDates.Select(dt => new ShortFormStringDatesDTO(dt)).ToList<ShortFormDTO>();
			return shortFormReportsDTO;
		}
		catch (Exception e)
		{
			// Any failure, including cancellation through the token, is passed to OnException and
			// yields an empty list. The later stages then get no dates to process.
			OnException(e, $"Произошла ошибка при запросе dt из snk", "Создание таблиц статистики");
			return [];
		}
	}

	//dt новый
	protected async Task<List<ExcelS12Stat>> GetStatsS12ST_T12(ShortFormDTO shortFormDto, string formNum,
		SnkParamsDto snkParams)
	{
		await using DBModel dbModel = new();
		try
		{
			var dt = shortFormDto.CreationDate;
			// This call runs synchronously and takes the Snk number of the first row with exactly
			// this creation date. The reporter is filtered by snkParams.RegNoRep, not by a repsId
			// argument.
			var currentSnkId = dbModel.ExcelS12Snks.FirstOrDefault(x => x.FormNum == formNum && x.RepsId == snkParams.RegNoRep && x.CreationDate == dt)?.Snk;
			var firstSnkDate = snkParams.FirstSnkDate;
			var endSnkDate = snkParams.EndSnkDate;
			var cts = snkParams.GetCancellationTokenSource();
			// The result is cumulative. For dt equal to the third date, rows of the first, second
			// and third SNK are all included, as long as their numbers do not exceed the current
			// one.
			var s12STT12Stats = await dbModel.ExcelS12Snks
				.Where(x => x.FormNum == formNum && x.RepsId == snkParams.RegNoRep &&
				x.F1 >= firstSnkDate && x.F1 <= endSnkDate &&
				x.Snk <= currentSnkId && // № снк меньше или равен текущему
				x.CreationDate <= dt) // дата создания снк меньше или равна текущей
				.ToListAsync(cancellationToken:cts.Token);
			var stats = s12STT12Stats.Select(x => x.ToStat(snkParams.ReverseXSigns));
			// SprGroupParamNum is dereferenced with !, so a row whose stat has no group number
			// throws. That exception is caught below and reported in a message box. The method
			// then returns an empty list.
			var resultedStats = stats
				.GroupBy(x => x.SprGroupParamNum!.Value)
				.Select(g => new ExcelS12Stat(g.Key, g.Sum(x => x.SummaryF6)))
				.ToList();
			return resultedStats;
		}
		catch (Exception e)
		{
			var msg = $"Ошибка при получении данных из бд\nТекст ошибки: {e.Message}\t{e.StackTrace}";
			var box = MessageBoxManager.GetMessageBoxStandard("", msg);
			await box.ShowAsync();
			return [];
		}
	}


	protected async Task<ExcelS12Stat> GetZeroLineForStatT12(int repsId, string formNum, DateOnly loDate, DateOnly hiDate, SnkParamsDto snkParams)
	{
		await using DBModel dbModel = new();
		//индикаторы
		try
		{
			// Only indicators from the newest formation date of this form within [loDate, hiDate]
			// are read.
			var indicators =
				await dbModel.PitReportIndicators
					.Where(x => x.RepsId == repsId //по индикаторам какого отчета
					            && x.CreationDate == dbModel.PitReportDteFormeds
						            .Where(y =>
							            y.FormId == formNum //в utv_rep_VR (может быть formNum != '6')
							            && y.RepsId == repsId
							            && y.CreationDate >= loDate && y.CreationDate <= hiDate)
						            .Max(y => y.CreationDate)).ToListAsync();
			//для каждого snk - свои
			var f6PredNom1 = indicators.FirstOrDefault(x => x.IdTabl == $"{formNum}_TOTAL_ROW" && x.ColGraph == "2" && x.Snk == snkParams.Snk1)?.Value ?? 0; //Пред. год
			// Columns 2 and 3 of the total row belong to Snk1, and columns 5 and 6 to Snk2. A
			// missing indicator counts as 0.
			var f6Nom1 = indicators.FirstOrDefault(x => x.IdTabl == $"{formNum}_TOTAL_ROW" && x.ColGraph == "3" && x.Snk == snkParams.Snk1)?.Value ?? 0; //Отч. год
			var f6PredNom2 = indicators.FirstOrDefault(x => x.IdTabl == $"{formNum}_TOTAL_ROW" && x.ColGraph == "5" && x.Snk == snkParams.Snk2)?.Value ?? 0; //Пред. год
			var f6Nom2 = indicators.FirstOrDefault(x => x.IdTabl == $"{formNum}_TOTAL_ROW" && x.ColGraph == "6" && x.Snk == snkParams.Snk2)?.Value ?? 0; //Отч. год

			// With Snk1=3, Snk2=2 and values 10, 20, 30, 40, all four become -10, -20, -30, -40.
			// With Snk1=1 and Snk2=2, only Snk2's values flip, giving 10, 20, -30, -40.
			if (snkParams.ReverseXSigns)
			{
				//какой SNK выше наверху
				if (snkParams.Snk1 >= snkParams.Snk2)
				{
					f6PredNom1 = -f6PredNom1;
					f6Nom1 = -f6Nom1;

					//а здесь эта инфа уже снизу
					f6PredNom2 = -f6PredNom2;
					f6Nom2 = -f6Nom2;
				}
				else
				{
					f6PredNom2 = -f6PredNom2;
					f6Nom2 = -f6Nom2;
				}
			}

			// A null statCode marks this row as the reconciliation line rather than a grouped
			// statistic.
			ExcelS12Stat zeroLine = new(statCode: null, f6PredNom1: f6PredNom1, f6Nom1: f6Nom1, f6PredNom2: f6PredNom2, f6Nom2: f6Nom2);
			return zeroLine;
		}
		catch (Exception e)
		{
			var msg = $"Произошла ошибка при создании СТРОКИ-СВЕРКИ для Таблицы statsS12YPred" +
					  $"\nТекст ошибки: {e.Message}\n{e.StackTrace}";
			// Unlike the other two methods, a failure here is rethrown to the caller as a new
			// Exception. Its message carries the original message and stack trace.
			throw new Exception(msg);
		}
	}
	#endregion

	/// <summary>
	/// Класс для указания нужных полей при последующих запросах
	/// </summary>
	protected class ShortFormDTO
	{
		//короткий класс для отчетов snk
		//dt новый, нужно лишь одно поле
		public DateTime CreationDate { get; set; } //дата создания снк по версии s12
	}

	/// <summary>
	/// Stage 0 creates these so that CreationDate holds the value returned by GetShortDate for the
	/// SNK creation date.
	/// </summary>
	protected class ShortFormStringDatesDTO : ShortFormDTO
	{
		public ShortFormStringDatesDTO(DateTime dateTime) => CreationDate = dateTime.GetShortDate();
	}
}
