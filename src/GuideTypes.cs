/// <summary>
/// Guide.GuideType. GT_MapCameraMove is 4: it is saved as the guide id of the name prompt (guide 4).
/// </summary>
public enum GuideTypes
{
	GT_Normal = 0,
	GT_Animation = 1,
	GT_Touch = 2,
	GT_DoubleClick = 3,
	GT_UIImage = 4,
	GT_Blank = 5,
	GT_Story = 6,
	GT_MapCameraMove = 4,
}
