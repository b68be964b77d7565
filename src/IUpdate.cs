/// <summary>
/// Something UpdateManager ticks once a frame.
/// </summary>
public interface IUpdate
{
    void OnUpdate(float deltaTime);
}
