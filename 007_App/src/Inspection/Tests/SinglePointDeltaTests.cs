/*
 * Defines two test items whose only behaviour is building their runners. SinglePointTest hands
 * itself to a SinglePointRunner, and DeltaImageCheck hands itself together with its stored index
 * to a DeltaImageRunner.
 */
namespace Inspection.Tests {

/// <summary>
/// 单点测试。
/// </summary>
internal class SinglePointTest : global::Firmware2.TestBase {
        /// <summary>
        /// 初始化SinglePointTest的一个新实例。
        /// </summary>
        public SinglePointTest()
            : base("SinglePointTest", true) {}

        /// <summary>
        /// 通过具有相同属性的SinglePointTest来初始化SinglePointTest的新实例。
        /// </summary>
        public SinglePointTest(SinglePointTest source)
            : base(source) {}

        /// <summary>
        /// 创建执行此测试的运行器。
        /// </summary>
        public override global::App.ParameterLinks.IMapView CreateRunner() {
            return new global::Firmware2.SinglePointRunner(this);
        }

}

/// <summary>
/// 2D图象差值
/// </summary>
internal class DeltaImageCheck : global::Firmware2.ImageCheckBase {

    /// <summary>
    /// Set only by the constructors and passed to the runner.
    /// </summary>
    private int index;

    /// <summary>
    /// 初始化2D图象差值的一个新实例。
    /// </summary>
    public DeltaImageCheck(int index)
        : base("DeltaImageCheck", true) {
            this.index = index;
    }

    /// <summary>
    /// 2D图象差值
    /// </summary>
    public DeltaImageCheck(int index, DeltaImageCheck source)
        : base(source) {
        // The index comes from the argument, not from source, so one source can yield checks with
        // different indexes.
        this.index = index;
    }


    /// <summary>
    /// 创建执行此检查的运行器。
    /// </summary>
    public override global::App.ParameterLinks.IMapView CreateRunner() {
        // Each call builds a new runner from the current index and this check.
        return new global::Firmware2.DeltaImageRunner(index, this);
    }
}
}
