// The host stand-in is one process-wide state (active document, its static events, loaded plug-ins), and GDI+
// text measuring under Mono is not thread-safe: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
