namespace Algorithm
{
}
