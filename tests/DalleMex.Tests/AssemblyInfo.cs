using Xunit;

// The engine stand-in keeps its state in statics (clock, folders, live objects), as the engine does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
