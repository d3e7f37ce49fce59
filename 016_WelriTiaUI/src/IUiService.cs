/*
 * Declares three delegate-invoking methods, one returning a result, and a settable closing flag.
 */
using System;

namespace WelriTia.UI;

interface IUiService
{
    void Invoke(Action action);
    T Invoke<T>(Func<T> action);
    void InvokeAsync(Action action);
    bool IsClosing { get; set; }
}
