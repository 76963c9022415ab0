// The engine stand-in's state is static, like Unity's: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
