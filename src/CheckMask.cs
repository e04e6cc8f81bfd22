/*
 * Returns true only when mask has every bit of permission set: mask 6 passes permission 2 but
 * fails 5.
 */
namespace AlleTec.src
{
    class CheckMask
    {
        public static bool Check(int mask, int permission)
        {
            if((mask&permission)==permission)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
