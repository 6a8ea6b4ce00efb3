using Xunit;

// The engine, the GUI stage and the game keep process-wide state (as one web page does): one Player at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
