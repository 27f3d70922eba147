using Xunit;

// The stand-in engine's world is global: tests run one at a time, each from an empty scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
