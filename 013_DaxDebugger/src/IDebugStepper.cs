namespace Dax.Debugger
{
    /// <summary>
    /// Each step action has a matching Can method. Callers are expected to check it first, since an
    /// action is only meaningful when its Can method returns true.
    /// </summary>
    internal interface IDebugStepper
    { 

        /// <summary>
        /// Determines if execution can step over.
        /// </summary>
        /// <returns>True if execution can step over; false otherwise.</returns>
        bool CanStepOver();

        /// <summary>
        /// Step over the next function.
        /// </summary>
        void StepOver();

        /// <summary>
        /// Determines if execution can step into.
        /// </summary>
        /// <returns>True if execution can step into; false otherwise.</returns>
        bool CanStepIn();

        /// <summary>
        /// Step into a function or measure.
        /// </summary>
        void StepIn();

        /// <summary>
        /// Determines if execution can step out.
        /// </summary>
        /// <returns>True if execution can step out; false otherwise.</returns>
        bool CanStepOut();

        /// <summary>
        /// Step out of a function or measure.
        /// </summary>
        void StepOut();

        /// <summary>
        /// Determines if execution can step back.
        /// </summary>
        /// <returns>True if execution can step back; false otherwise.</returns>
        bool CanStepBack();

        /// <summary>
        /// Step back to the last executed item.
        /// </summary>
        void StepBack();

        /// <summary>
        /// Determines if execution can step one row forwards.
        /// </summary>
        /// <returns>True if execution can step one row forwards; false otherwise.</returns>
        bool CanStepNextRow();

        /// <summary>
        /// Step forwards one row, if the current item is evaluating in a row context.
        /// </summary>
        void StepNextRow();

        /// <summary>
        /// Determines if execution can step one row backwards.
        /// </summary>
        /// <returns>True if execution can step one row backwards; false otherwise.</returns>
        bool CanStepPreviousRow();

        /// <summary>
        /// Step backwards one row, if the current item is evaluating in a row context.
        /// </summary>
        void StepPreviousRow();
    }
}
