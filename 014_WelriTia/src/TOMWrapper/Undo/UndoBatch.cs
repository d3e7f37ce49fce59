/*
 * Plain data carriers for undo: UndoBatch holds a list of actions, each paired with an int, under
 * an optional batch name, while the two EventArgs types report whether a batch is the final one,
 * or a single action with its handler and whether it ran inside a batch.
 */
using System;
using System.Collections.Generic;

namespace WelriTia.TOMWrapper.Undo
{
    class UndoBatch
    {
        /// <summary>
        /// Defaults to false, so a new UndoBatch counts as a batch only once a caller sets it.
        /// </summary>
        public bool IsBatch { get; set; } = false;
        public string BatchName { get; set; }
        public List<(IUndoAction, int)> Actions { get; set; }
    }

    class UndoBatchEventArgs : EventArgs {
        public UndoBatchEventArgs(bool finalBatch) {
            this.FinalBatch = finalBatch;
        }
        public bool FinalBatch { get; }
    }

    class UndoActionEventArgs : EventArgs
    {
        public UndoActionEventArgs(TabularModelHandler handler, IUndoAction action, bool insideBatch)
        {
            this.Handler = handler;
            this.Action = action;
            this.InsideBatch = insideBatch;
        }
        public IUndoAction Action { get; }
        public TabularModelHandler Handler { get; }
        public bool InsideBatch { get; }
    }
}
