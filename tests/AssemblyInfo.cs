using Xunit;

// The game keeps its managers, models and the engine loop in static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
