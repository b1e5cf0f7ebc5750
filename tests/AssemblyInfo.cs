// The engine stand-in is one global scene: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
