/*
 * Command-line example that runs the three SNK export steps against a given SQLite file. Main
 * needs at least seven arguments, points DBModel at that file and creates its tables if they are
 * missing, then builds one SnkParamsDto. Run prints each report version's date with its per-group
 * F6 sums, then the four values of the reconciliation line.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Client_App.Commands.AsyncCommands.ExcelExport.Snk;
using Client_App.ViewModels;
using Models.DBRealization;

namespace SnkExport;

/// <summary>
/// Пример: три этапа экспорта СНК над файлом SQLite
/// </summary>
internal sealed class SnkExportCommand : ExcelExportSnkBaseAsyncCommand
{
	private async Task Run(int repsId, string formNum, SnkParamsDto snkParams)
	{
		foreach (var dto in await GetShortFormReportsDTO(repsId, formNum, snkParams))
		{
			Console.WriteLine(dto.CreationDate.ToString("yyyy-MM-dd"));
			foreach (var stat in await GetStatsS12ST_T12(dto, formNum, snkParams))
				Console.WriteLine($"\t{stat.SprGroupParamNum}\t{stat.SummaryF6}");
		}
		var zeroLine = await GetZeroLineForStatT12(repsId, formNum, snkParams.FirstSnkDate, snkParams.EndSnkDate, snkParams);
		Console.WriteLine($"СТРОКА-СВЕРКА\t{zeroLine.F6PredNom1}\t{zeroLine.F6Nom1}\t{zeroLine.F6PredNom2}\t{zeroLine.F6Nom2}");
	}

	private static async Task Main(string[] args)
	{
		if (args.Length < 7)
		{
			Console.WriteLine("Использование: SnkExport <файл sqlite> <repsId> <formNum> <yyyy-MM-dd> <yyyy-MM-dd> <snk1> <snk2> [reverse]");
			return;
		}
		// DbPath is static and is read in OnConfiguring, so it must be set before the first
		// context is built.
		DBModel.DbPath = args[0];
		await using (DBModel db = new()) await db.Database.EnsureCreatedAsync();
		// Only the exact yyyy-MM-dd layout is accepted; any other layout throws FormatException.
		static DateOnly Date(string s) => DateOnly.ParseExact(s, "yyyy-MM-dd", CultureInfo.InvariantCulture);
		var repsId = int.Parse(args[1]);
		await new SnkExportCommand().Run(repsId, args[2], new SnkParamsDto
		{
			RegNoRep = repsId, FirstSnkDate = Date(args[3]), EndSnkDate = Date(args[4]),
			Snk1 = int.Parse(args[5]), Snk2 = int.Parse(args[6]), ReverseXSigns = args.Length > 7 && args[7] == "reverse"
		});
	}
}
