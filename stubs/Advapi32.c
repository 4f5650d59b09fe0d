/*
 * Stand-in for Windows' Advapi32.dll (built into libAdvapi32.so): the token and SID calls that
 * eProtectionCommonFunction.IsAdmin makes, answered from the Unix account. Under Mono a
 * token is the effective uid; its groups are the user's Unix groups, each given as the SID
 * BUILTIN\Administrators (S-1-5-32-544) for group root (gid 0), else BUILTIN\Users (S-1-5-32-545).
 */
#include <grp.h>
#include <pwd.h>
#include <stddef.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/types.h>

#define TokenGroups 2
#define MAX_GROUPS 256

typedef struct {
	uint8_t Revision;
	uint8_t SubAuthorityCount;
	uint8_t IdentifierAuthority[6];
	uint32_t SubAuthority[1];
} SID;

typedef struct {
	void *Sid;
	uint32_t Attributes;
} SID_AND_ATTRIBUTES;

typedef struct {
	uint32_t GroupCount;
	SID_AND_ATTRIBUTES Groups[1];
} TOKEN_GROUPS;

static size_t sid_size(uint8_t count)
{
	return offsetof(SID, SubAuthority) + count * sizeof(uint32_t);
}

static void init_builtin_sid(SID *sid, uint32_t rid)
{
	memset(sid, 0, sid_size(2));
	sid->Revision = 1;
	sid->SubAuthorityCount = 2;
	sid->IdentifierAuthority[5] = 5;	/* SECURITY_NT_AUTHORITY */
	sid->SubAuthority[0] = 32;		/* SECURITY_BUILTIN_DOMAIN_RID */
	sid->SubAuthority[1] = rid;
}

int GetTokenInformation(void *token, int infoClass, void *info, uint32_t length, uint32_t *returnLength)
{
	uid_t uid = (uid_t)(uintptr_t)token;
	struct passwd *pw;
	gid_t groups[MAX_GROUPS];
	int n = MAX_GROUPS, i;
	size_t head, needed;
	TOKEN_GROUPS *tg = info;
	char *sids;

	if (infoClass != TokenGroups || (pw = getpwuid(uid)) == NULL)
		return 0;
	if (getgrouplist(pw->pw_name, pw->pw_gid, groups, &n) < 0)
		n = MAX_GROUPS;
	head = offsetof(TOKEN_GROUPS, Groups) + n * sizeof(SID_AND_ATTRIBUTES);
	needed = head + n * sid_size(2);
	*returnLength = (uint32_t)needed;
	if (info == NULL || length < needed)
		return 0;	/* ERROR_INSUFFICIENT_BUFFER: the caller asks again with this size */
	tg->GroupCount = (uint32_t)n;
	sids = (char *)info + head;
	for (i = 0; i < n; i++) {
		SID *sid = (SID *)(sids + i * sid_size(2));
		init_builtin_sid(sid, groups[i] == 0 ? 544 : 545);
		tg->Groups[i].Sid = sid;
		tg->Groups[i].Attributes = 7;	/* SE_GROUP_MANDATORY | ENABLED_BY_DEFAULT | ENABLED */
	}
	return 1;
}

int AllocateAndInitializeSid(const uint8_t *authority, uint8_t count,
	uint32_t s0, uint32_t s1, uint32_t s2, uint32_t s3,
	uint32_t s4, uint32_t s5, uint32_t s6, uint32_t s7, void **sidOut)
{
	uint32_t sub[8] = { s0, s1, s2, s3, s4, s5, s6, s7 };
	SID *sid;

	if (count == 0 || count > 8 || (sid = calloc(1, sid_size(count))) == NULL)
		return 0;
	sid->Revision = 1;
	sid->SubAuthorityCount = count;
	memcpy(sid->IdentifierAuthority, authority, 6);
	memcpy(sid->SubAuthority, sub, count * sizeof(uint32_t));
	*sidOut = sid;
	return 1;
}

void *FreeSid(void *sid)
{
	free(sid);
	return NULL;
}

int IsValidSid(const SID *sid)
{
	return sid != NULL && sid->Revision == 1 && sid->SubAuthorityCount <= 15;
}

int EqualSid(const SID *a, const SID *b)
{
	return IsValidSid(a) && IsValidSid(b) && a->SubAuthorityCount == b->SubAuthorityCount
		&& memcmp(a, b, sid_size(a->SubAuthorityCount)) == 0;
}
