/*
 * Enumerations for a dialog's open-close state, its result and its input mode.
 */
namespace Alvanix.rLib
{
	public enum rDialogState
	{
		Close,
		Opening,
		Open,
		Closing,
	}

	public enum rDialogResult
	{
		None,
		OK,
		Cancel,
	}

	public enum rDialogInputMode
	{
		Touch,
		Button,
	}
}
