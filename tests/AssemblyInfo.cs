using Xunit;

// Forms, the working directory and the simulated devices are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
