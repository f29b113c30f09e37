/*
 * User profile fields; UserPropertyTypeMap stores them in MongoDB by name.
 */
namespace TelnoVik.Talk.UserDomains.Domain {
public enum UserPropertyType {
Firstname = 1,
Surname = 2,
Patronymic = 3,
InnerPhone = 4,
TownPhone = 5,
MobilePhone = 6,
AvatarUrl = 7,
ProfileUrl = 8,
Post = 9,
Email = 10,
Login = 11,
Department = 12
} }
