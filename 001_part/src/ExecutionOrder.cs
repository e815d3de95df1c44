/// <summary>
/// Three consecutive execution-order values for the aspect-ratio read, clamp and apply steps.
/// </summary>
public static class ExecutionOrder
{
    public const int BeforeUpdateAspectRatioRead = -200;
    public const int BeforeUpdateAspectRatioClamp = -199;
    public const int BeforeUpdateAspectRatioReadApply = -198;
}
