/*
 * A prompt's reason, its button set, its icon and the user's answer.
 */
namespace WelriTia.Shared.Services;

internal enum PromptReason
{
    TableImport,
    UpdateSchema,
    EditConnection,
}

public enum PromptOptions
{
    OK,
    OKCancel,
    AbortRetryIgnore,
    YesNoCancel,
    YesNo,
    RetryCancel
}

public enum PromptIcon
{
    /// <summary>
    /// Several names share one value, so Stop, Error and Hand are all 0x10 and cannot be told apart
    /// once stored.
    /// </summary>
    None = 0x0,
    Stop = 0x10,
    Error = 0x10,
    Hand = 0x10,
    Question = 0x20,
    Exclamation = 0x30,
    Warning = 0x30,
    Asterisk = 0x40,
    Information = 0x40
}

public enum PromptResult
{
    None,
    OK,
    Cancel,
    Abort,
    Retry,
    Ignore,
    Yes,
    No
}
