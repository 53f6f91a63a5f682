-- DorreTor 论坛的 PostgreSQL 表结构与内置数据。
-- 标识符不加引号（即小写），代码中大小写混用的表名、列名都能对上。

-- 用户（UsersProvider 按列的顺序插入：userid 由数据库编号）
create table ms_users (
	userid serial primary key,
	username varchar(64) not null unique,
	comment varchar(256) not null default '',
	nickname varchar(64) not null,
	password varchar(128) not null,
	email varchar(128) not null default '',
	creationdate timestamp not null,
	lastlogindate timestamp not null,
	lastactivitydate timestamp not null,
	isonline boolean not null default false
);

-- 用户扩展资料：propertys 为序列化的 CustomPropertys
create table ms_profile (
	userid int primary key references ms_users on delete cascade,
	totaltopics int not null default 0,
	totalposts int not null default 0,
	sex int not null default 0,
	integral int not null default 0,
	propertys text not null default ''
);

create table ms_roles (
	roleid serial primary key,
	rolename varchar(64) not null unique,
	description varchar(256),
	propertys text
);

create table ms_usersinroles (
	userid int not null references ms_users on delete cascade,
	roleid int not null references ms_roles on delete cascade,
	primary key (userid, roleid)
);

-- 版块
create table forums (
	forumid serial primary key,
	parentid int not null default -1,		-- -1：顶层
	name varchar(128) not null,
	description varchar(512) not null default '',
	forumtype int not null default 0,		-- ForumType：0 论坛，1 资讯，2 自定义
	isgroup boolean not null default false,
	isactive boolean not null default false,	-- 发帖需审核
	sortorder int not null default 0
);

-- 版块权限：allowmask、denymask 为 Permission 的位；forumid -1 为新建版块取用的默认权限
create table ms_permissions (
	forumid int not null,
	roleid int not null references ms_roles on delete cascade,
	allowmask bigint not null default 0,
	denymask bigint not null default 0,
	primary key (forumid, roleid)
);

-- 帖子：postlevel 1 为主题，其 topicid、parentid 即其 postid（第 0 列 postid，第 7 列 subject）
create table posts (
	postid serial primary key,
	topicid int not null default 0,
	parentid int not null default 0,
	postlevel int not null default 1,
	sortorder int not null default 0,
	forumid int not null,
	userid int not null default 0,
	subject varchar(256) not null,
	body text not null default '',
	postauthor varchar(64) not null default '',
	postdate timestamp not null default now(),
	isapproved boolean not null default true,
	islocked boolean not null default false,
	totalviews int not null default 0
);
create index posts_topicid on posts (topicid);
create index posts_forumid on posts (forumid);

-- 友情链接
create table links (
	linkid serial primary key,
	title varchar(128) not null,
	url varchar(512) not null,
	sortorder int not null default 0
);

-- 资料（内容块）：style 1 为显示；code 以 S- 开头的为系统资料
create table resources (
	id serial primary key,
	code varchar(64) not null unique,
	title varchar(128) not null default '',
	data text not null default '',
	sortorder int not null default 0,
	style int not null default 0
);

-- 精品推荐图片：图片文件在 ~/Resources/images/Index/
create table imageindex (
	postid int primary key,
	imageurl varchar(256) not null,
	subject varchar(256) not null default '',
	comment text not null default '',
	postdate timestamp not null default now()
);

create table images (
	imageid serial primary key,
	creationdate timestamp not null default now(),
	filename varchar(256) not null,
	realfilename varchar(256) not null,
	contenttype varchar(128) not null default '',
	contentsize int not null default 0,
	content bytea
);

-- 内置角色
insert into ms_roles (rolename, description) values
	('SystemAdministrator', '系统管理员'),
	('ForumAdministrator', '论坛管理员'),
	('Everyone', '所有用户'),
	('Registered Users', '注册用户');

-- 新建版块的默认权限（View 1, Read 2, Post 4, Reply 8, Edit 16, Delete 32, Administer 64）
insert into ms_permissions (forumid, roleid, allowmask, denymask)
	select -1, roleid, case rolename when 'Everyone' then 3 when 'Registered Users' then 31 else 127 end, 0
	from ms_roles;

-- 站点页面所需的行：首页资讯框的第一个版块（default.aspx 的 TopicList ForumId="1"，取用默认权限）
-- 与系统资料页脚（Footer ResourceCode="S-Footer"）
insert into forums (name, forumtype) values ('新闻', 1);
insert into ms_permissions (forumid, roleid, allowmask, denymask)
	select f.forumid, p.roleid, p.allowmask, p.denymask from forums f, ms_permissions p where p.forumid = -1;
insert into resources (code, title, data, style) values ('S-Footer', '页脚', 'DorreTor', 1);
