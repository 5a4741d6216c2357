using Xunit;

// Tests that run the app share its private folder (HOME) and its service locator.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
