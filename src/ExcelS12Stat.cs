namespace Client_App.Resources.Static.ExcelExportRD;

/// <summary>
/// Строка статистики S12: сумма F6 по номеру группы или СТРОКА-СВЕРКА
/// </summary>
public class ExcelS12Stat
{
	public int? SprGroupParamNum { get; }

	public decimal SummaryF6 { get; }

	public decimal F6PredNom1 { get; } //Пред. год

	public decimal F6Nom1 { get; } //Отч. год

	public decimal F6PredNom2 { get; } //Пред. год

	public decimal F6Nom2 { get; } //Отч. год

	/// <summary>
	/// This per-group form leaves the four Nom fields at zero.
	/// </summary>
	public ExcelS12Stat(int? statCode, decimal summaryF6)
	{
		SprGroupParamNum = statCode;
		SummaryF6 = summaryF6;
	}

	/// <summary>
	/// This reconciliation-line form leaves SummaryF6 at zero, so a reader should use only the
	/// fields its constructor filled.
	/// </summary>
	public ExcelS12Stat(int? statCode, decimal f6PredNom1, decimal f6Nom1, decimal f6PredNom2, decimal f6Nom2)
	{
		SprGroupParamNum = statCode;
		F6PredNom1 = f6PredNom1;
		F6Nom1 = f6Nom1;
		F6PredNom2 = f6PredNom2;
		F6Nom2 = f6Nom2;
	}
}
