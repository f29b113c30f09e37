/*
 * Tests the long-command executor and the queued background worker with two small commands. Sum
 * reports progress text and throws when b is negative. Waiting blocks until it is released, so it
 * can be cancelled while running. Processor records the worker's callbacks in order and signals
 * Done when Completed arrives, which lets the test wait for the worker's asynchronous end.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.KELite.Tools.Worker;
using Xunit;

namespace Tests.KELiteTools
{
    public class CommandsTests
    {
        private class Sum : CommandWithResult<int>
        {
            private readonly int a, b;

            public Sum(int a, int b) : base("Сложение")
            {
                this.a = a;
                this.b = b;
            }

            protected override int ExecuteInternal()
            {
                ChangeText("считаю");
                // A negative b is the failure case used by the executor test and by the worker
                // test.
                if (b < 0) throw new InvalidOperationException("negative");
                return a + b;
            }
        }

        private class Processor : IWorkerProcessor<ICommand>
        {
            public readonly List<string> Events = new List<string>();
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();

            public void Before(ICommand work) => Events.Add("before " + work.Description);
            public void After(ICommand work, object result) => Events.Add("after " + result);
            public void Failed(ICommand work, Exception exception) => Events.Add("failed " + exception.Message);

            public void Completed(CompletedState state)
            {
                Events.Add("completed " + state);
                Done.Set();
            }
        }

        [Fact]
        public void Long_command_executor_reports_the_result_and_the_error()
        {
            var executor = new LongCommandExecutor<int>();
            var results = new List<int>();
            var errors = new List<Exception>();
            var done = new AutoResetEvent(false);
            // Completed and ErrorOccured share one AutoResetEvent. Each WaitOne consumes one
            // signal, so the first wait covers Sum(2, 3) and the second covers Sum(2, -1).
            executor.Completed += r => { results.Add(r); done.Set(); };
            executor.ErrorOccured += e => { errors.Add(e); done.Set(); };

            var command = new Sum(2, 3);
            var texts = new List<string>();
            command.TextChanged += texts.Add;
            executor.Run(command);
            Assert.True(done.WaitOne(5000));
            // The second Run is issued only after IsBusy turns false.
            SpinWait.SpinUntil(() => !executor.IsBusy, 5000);
            executor.Run(new Sum(2, -1));
            Assert.True(done.WaitOne(5000));

            // Only 5 appears because the failing command is reported through ErrorOccured, not
            // Completed.
            Assert.Equal(new[] {5}, results);
            Assert.Equal("negative", Assert.Single(errors).Message);
            Assert.Equal(new[] {"считаю"}, texts);
        }

        private class Waiting : CommandWithResult<int>
        {
            public readonly ManualResetEventSlim Started = new ManualResetEventSlim();
            public readonly ManualResetEventSlim Release = new ManualResetEventSlim();

            public Waiting() : base("Ожидание")
            {
            }

            protected override int ExecuteInternal()
            {
                Started.Set();
                // The wait is bounded at 5 s so the command cannot block forever. It still returns
                // 1, yet the test expects no "completed" event, so the executor drops the result
                // of a cancelled command.
                Release.Wait(5000);
                return 1;
            }
        }

        [Fact]
        public void Long_command_executor_ends_a_cancelled_command_as_cancelled()
        {
            var executor = new LongCommandExecutor<int>();
            var events = new List<string>();
            var done = new ManualResetEventSlim();
            executor.Completed += r => { events.Add("completed " + r); done.Set(); };
            executor.Cancelled += () => { events.Add("cancelled"); done.Set(); };
            var command = new Waiting();

            executor.Run(command);
            // Cancel is called only after Started, so the cancellation reaches a command that is
            // already running.
            Assert.True(command.Started.Wait(5000));
            executor.Cancel();
            command.Release.Set();

            Assert.True(done.Wait(5000));
            Assert.Equal(new[] {"cancelled"}, events);
        }

        [Fact]
        public void Worker_runs_the_queue_reports_each_command_and_stops_on_request()
        {
            var stopper = new Sum(1, -1);
            // The queue holds 1+1, then 1+(-1), which throws, then 5+5.
            var queue = new CommandWorkerQueue(new ICommand[] {new Sum(1, 1), stopper, new Sum(5, 5)});
            var processor = new Processor();
            var worker = new StoppingWorker(queue, processor);

            worker.Run();

            Assert.True(processor.Done.Wait(5000));
            // The first command yields "after 2". The second fails, and StoppingWorker's Failed
            // sets OnStopping, so 5+5 never gets "before" and Completed reports Stopped.
            Assert.Equal(new[] {"before Сложение", "after 2", "before Сложение", "failed negative", "completed Stopped"}, processor.Events);
        }

        private class StoppingWorker : CommandsBackgroundWorker
        {
            public StoppingWorker(CommandWorkerQueue queue, IWorkerProcessor<ICommand> processor) : base(null, queue, processor)
            {
            }

            /// <summary>
            /// The processor still records "failed negative", so the processor is notified of the
            /// failure separately from this override.
            /// </summary>
            protected override void Failed(ICommand command, Exception exception) => command.OnStopping = true;
        }
    }
}
