using System;
using Avalonia.Threading;
using MsBox.Avalonia;

namespace Client_App.Commands.AsyncCommands.ExcelExport;

/// <summary>
/// Базовый класс для команд экспорта в Excel
/// </summary>
public abstract class ExcelBaseAsyncCommand
{
	/// <summary>
	/// Сообщает пользователю об ошибке, не дожидаясь закрытия окна
	/// </summary>
	protected void OnException(Exception e, string msg, string title)
	{
		Dispatcher.UIThread.Post(async () => await MessageBoxManager
			.GetMessageBoxStandard(title, $"{msg}\nТекст ошибки: {e.Message}")
			.ShowAsync());
	}
}
