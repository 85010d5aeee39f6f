using Xunit;

// Forms and controls are created on one thread at a time: the runner is told not to run tests in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
