using System;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Provides an interface for invoking methods on the UI thread.
    /// </summary>
    internal interface IUiService
    {
        /// <summary>
        /// Synchronously executes an action on the UI thread.
        /// </summary>
        void Invoke(Action action);

        /// <summary>
        /// Synchronously executes a function on the UI thread and returns the result.
        /// </summary>
        T Invoke<T>(Func<T> action);

        /// <summary>
        /// Asynchronously executes an action on the UI thread.
        /// </summary>
        void InvokeAsync(Action action);

        /// <summary>
        /// Asynchronously executes an action on the UI thread.
        /// </summary>
        bool Post(Action action);

        /// <summary>
        /// Gets or sets a value indicating whether the application is in the process of closing.
        /// </summary>
        /// <remarks>This flag can be used to prevent operations that should not be performed during
        /// application shutdown, ensuring a safe and orderly exit. When true, ongoing actions and event handlers should
        /// refrain from running to avoid interfering with shutdown.</remarks>
        bool IsClosing { get; set;  }
    }
}
