using Xunit;

// Mono's WinForms, the arm's saved settings (one user.config) and the loopback ports are shared by
// the whole process: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
