// Stand-in for the workstation's database definitions: the patient registration an earlier activity puts out.
namespace NovelDBDefineNS
{
    public class RegisterDTO
    {
        public CheckInfoDTO CheckInfo;
    }

    public class CheckInfoDTO
    {
        public string OrganName;
        public string OperateDoctorName;
    }
}
