/*
 * Axis arrangements for a view, each with a fixed integer value from 0 to 6.
 */
namespace ObdeVio
{
    public enum AxisStyle
    {
        XY = 0,
        YX = 1,
        XYZ = 2,
        YXZ = 3,
        // 以下取值无文件记载，为选定值：XZ为镜像平面视图，Ember/Post为固定刻度边的视图
        XZ = 4,
        Ember = 5,
        Post = 6,
    }
}
