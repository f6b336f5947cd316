// Forms under Mono must not be used by two test classes at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
