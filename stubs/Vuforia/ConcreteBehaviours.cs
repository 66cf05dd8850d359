// Stand-in for the Vuforia scripts that the project's factory and QCARBehaviour name but the repo lacks.
public class ImageTargetBehaviour : ImageTargetAbstractBehaviour
{
}

public class CylinderTargetBehaviour : CylinderTargetAbstractBehaviour
{
}

public class AndroidUnityPlayer : IUnityPlayer
{
}
