using Xunit;

// Xamarin.Forms keeps its platform in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
