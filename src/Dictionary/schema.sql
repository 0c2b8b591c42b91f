-- Tables, sequences and functions of the database this assembly works on (PostgreSQL).
-- Entity X_Entity is table X; each of its stored properties is a column of the same name.
-- Applied once, to an empty database.

CREATE TABLE ACQUAINTANCE (
    ISN_ACQUAINTANCE bigint NOT NULL,
    ISN_DOC bigint,
    KIND_DOC integer,
    DUE_ADRESAT varchar,
    SEND_DATE timestamp,
    NOTE varchar,
    ORDERNUM integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_ACQUAINTANCE)
);

CREATE TABLE ADDRESS (
    ISN_ADDRESS bigint NOT NULL,
    ISN_REGION bigint,
    ZIPCODE varchar,
    SETTLEMENT varchar,
    ADDRES varchar,
    NOTE varchar,
    DELETED integer,
    ORDERNUM integer,
    ISN_OWNER bigint,
    KIND_OWNER integer,
    DUE_REGION varchar,
    DUE_ORGANIZ varchar,
    PRIMARY KEY (ISN_ADDRESS)
);

CREATE TABLE ADDRESS_NORMALIZED (
    ISN_ADDRESS bigint NOT NULL,
    KIND_OWNER integer,
    ISN_OWNER bigint,
    ZIPCODE varchar,
    ISN_REGION bigint,
    REGION varchar,
    SETTLEMENT varchar,
    ADDRESS varchar,
    TIMESTAMP timestamp,
    PRIMARY KEY (ISN_ADDRESS)
);

CREATE TABLE ADDRESS_VID_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE ADDR_CATEGORY_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE APP_HOST (
    ISN_APP_HOST bigint NOT NULL,
    DISPLAY_NAME varchar,
    SERVICE_URL varchar,
    ENABLED integer,
    PRIMARY KEY (ISN_APP_HOST)
);

CREATE TABLE APP_SETTINGS (
    NAMESPACE varchar NOT NULL,
    INSTANCE varchar NOT NULL,
    TYPENAME varchar NOT NULL,
    PROPERTY varchar NOT NULL,
    VALUE varchar,
    DATA_TYPE integer,
    TIMESTAMP timestamp,
    PRIMARY KEY (NAMESPACE, INSTANCE, TYPENAME, PROPERTY)
);

CREATE TABLE AR_CATEGORY (
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    ISN_NODE bigint NOT NULL,
    ISN_HIGH_NODE bigint,
    LAYER integer,
    IS_NODE integer,
    DUE varchar,
    KIND integer,
    ISN_AR_DESCRIPT bigint,
    PRIMARY KEY (ISN_NODE)
);

CREATE TABLE AR_CITIZEN_VALUE (
    ISN_CITIZEN bigint NOT NULL,
    PRIMARY KEY (ISN_CITIZEN)
);

CREATE TABLE AR_CLS (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    CLS_EXPRESSION_DEFAULT varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE AR_CLS_CONTROL (
    ISN_CONTROL bigint NOT NULL,
    ISN_CLS_OBJECT bigint,
    IS_DEFAULT integer,
    CLS_PROP varchar,
    SRCH_CLS_PROP varchar,
    CLS_CONTROL varchar,
    SRCH_CLS_CONTROL varchar,
    CLS_CONTROL_WEB varchar,
    SRCH_CLS_CONTROL_WEB varchar,
    NOTE varchar,
    PRIMARY KEY (ISN_CONTROL)
);

CREATE TABLE AR_CLS_FIELD (
    ISN_FIELD bigint NOT NULL,
    ISN_CLS_OBJECT bigint,
    FIELD_NAME varchar,
    UI_NAME varchar,
    WEIGHT bigint,
    PRIMARY KEY (ISN_FIELD)
);

CREATE TABLE AR_DESCRIPT (
    ISN_AR_DESCRIPT bigint NOT NULL,
    OWNER varchar,
    UI_NAME varchar,
    API_NAME varchar,
    AR_TYPE varchar,
    USE_LIST_FLAG integer,
    IS_MULTILINE integer,
    MAX_LEN integer,
    AR_PRECISION integer,
    MAX_VAL numeric,
    MIN_VAL numeric,
    DEF_VAL varchar,
    FRM_STR varchar,
    ISN_CLS_OBJECT bigint,
    CLS_EXPRESSION varchar,
    ISN_CLS_CONTROL bigint,
    UI_READONLY integer,
    NO_COPY integer,
    ADD_PROT_INFO integer,
    SEND_ENABLED integer,
    GQL_API_NAME varchar,
    STATUS varchar,
    PRIMARY KEY (ISN_AR_DESCRIPT)
);

CREATE TABLE AR_DOCGROUP (
    ISN_AR_DOCGROUP bigint NOT NULL,
    DUE varchar,
    ISN_DOCGROUP bigint,
    ISN_AR_DESCRIPT bigint,
    DEF_VALUE varchar,
    AR_MANDATORY integer,
    TAB_ORDER integer,
    LX_POS integer,
    LY_POS integer,
    RX_POS integer,
    RY_POS integer,
    L_HEIGHT integer,
    L_WIDTH integer,
    R_HEIGHT integer,
    R_WIDTH integer,
    PRIMARY KEY (ISN_AR_DOCGROUP)
);

CREATE TABLE AR_ORGANIZ_VALUE (
    ISN_NODE bigint NOT NULL,
    DUE varchar,
    PRIMARY KEY (ISN_NODE)
);

CREATE TABLE AR_PRJ_VALUE (
    ISN_PRJ bigint NOT NULL,
    PRIMARY KEY (ISN_PRJ)
);

CREATE TABLE AR_RC_VALUE (
    ISN_RC bigint NOT NULL,
    PRIMARY KEY (ISN_RC)
);

CREATE TABLE AR_RUBRIC_VALUE (
    ISN_REF_RUBRIC bigint NOT NULL,
    PRIMARY KEY (ISN_REF_RUBRIC)
);

CREATE TABLE AR_VALUE_LIST (
    ISN_AR_VALUE_LIST bigint NOT NULL,
    ISN_AR_DESCRIPT bigint,
    VALUE varchar,
    WEIGHT bigint,
    PRIMARY KEY (ISN_AR_VALUE_LIST)
);

CREATE TABLE BANK_RECVISIT (
    ISN_BANK_RECV bigint NOT NULL,
    ISN_ORGANIZ bigint,
    CLASSIF_NAME varchar,
    BANK_NAME varchar,
    ACOUNT varchar,
    SUBACOUNT varchar,
    BIK varchar,
    CITY varchar,
    NOTE varchar,
    DUE varchar,
    PRIMARY KEY (ISN_BANK_RECV)
);

CREATE TABLE BAR_CODE_SUPPORT (
    ISN_BAR_CODE_SUPPORT bigint NOT NULL,
    POST_INDEX varchar,
    FIRST_DAY timestamp,
    CURR_PACKAGE integer,
    MONTH_NUMBER integer,
    MIN_PACKAGE integer,
    MAX_PACKAGE integer,
    POST_OFFICE varchar,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_BAR_CODE_SUPPORT)
);

CREATE TABLE BPM_PROCESS_ROLE (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    ISN_PERSON bigint,
    DUE_PERSON varchar,
    INS_DATE timestamp,
    INS_WHO bigint,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    DEL_DATE timestamp,
    DEL_WHO bigint,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE BPM_PROCESS_TYPE (
    ISN_PROCESS_TYPE bigint NOT NULL,
    DELETED integer,
    ORDERNUM integer,
    NAME varchar,
    DESCRIPTION varchar,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    DEL_DATE timestamp,
    DEL_WHO bigint,
    PRIMARY KEY (ISN_PROCESS_TYPE)
);

CREATE TABLE BPM_USER_PROCESS_TYPE (
    ISN_LCLASSIF bigint NOT NULL,
    ISN_PROCESS_TYPE bigint NOT NULL,
    PRIMARY KEY (ISN_LCLASSIF, ISN_PROCESS_TYPE)
);

CREATE TABLE BUF_CHANNEL (
    ISN_BUF_CHANNEL bigint NOT NULL,
    NAME_CHANNEL varchar,
    TYPE_MESAGE integer,
    ISN_FOLDER bigint,
    RESTRICT_CHANNEL integer,
    CLEAN_CHANNEL integer,
    SORTED_FOLDER integer,
    PRIMARY KEY (ISN_BUF_CHANNEL)
);

CREATE TABLE BUF_FOLDER (
    ISN_FOLDER bigint NOT NULL,
    NAME varchar,
    WEIGHT bigint,
    KIND_FOLDER integer,
    ADDRESS varchar,
    TEXT_BODY varchar,
    USER_CNT integer,
    PRIMARY KEY (ISN_FOLDER)
);

CREATE TABLE BUF_MESSAGE (
    ISN_MESSAGE bigint NOT NULL,
    IMPORTANCE integer,
    SENDER varchar,
    RECIPIENT varchar,
    SUBJECT varchar,
    RECEIVE_DATE timestamp,
    BODY varchar,
    READ_MESSAGE integer,
    ISN_FOLDER bigint,
    ENTRYID varchar,
    SENDER_ADDR varchar,
    RECIPIENT_ADDR varchar,
    STATUS_MESSAGE integer,
    DELETED integer,
    NOTE varchar,
    FACT_ADDR varchar,
    REPLY_FROM_ADDR varchar,
    TYPE_MESSAGE integer,
    SOURCE varchar,
    UMESSAGEID varchar,
    EDS_FLAG integer,
    ENCRYPT_FLAG integer,
    RECIPIENT_CERTIFICATE varchar,
    DELETED_DATE timestamp,
    SEND_DATE timestamp,
    EPVV_FINAL_ADDRESS varchar,
    EDS_RESULT varchar,
    PRIMARY KEY (ISN_MESSAGE)
);

CREATE TABLE BUF_MESSAGE_FIELDS (
    ISN_MESSAGE bigint NOT NULL,
    CORRESP_NUM varchar,
    CORRESP_DATE timestamp,
    PASSPORT_ADDRESSEE varchar,
    GUID_DOC varchar,
    MEDO_FORMAT varchar,
    MEDO_SOURCE varchar,
    MEDO_KIND varchar,
    MEDO_ADDRESSEE varchar,
    MEDO_CHANNEL varchar,
    MEDO_GATE_ID varchar,
    REPEATED varchar,
    DESTINATION varchar,
    PRIMARY KEY (ISN_MESSAGE)
);

CREATE TABLE BUF_RECEIPT_COUNT (
    COUNT_BASE varchar NOT NULL,
    COUNT_NAME varchar NOT NULL,
    PERIOD timestamp NOT NULL,
    COUNT_VALUE integer,
    PRIMARY KEY (COUNT_BASE, COUNT_NAME, PERIOD)
);

CREATE TABLE BUF_RULE (
    ISN_BUF_RULE bigint NOT NULL,
    ISN_FOLDER bigint,
    DUE_DEP varchar,
    SUBJECT varchar,
    RESTRICT_CHANNEL varchar,
    INCLUDE_MEMBERS integer,
    SOURCE varchar,
    SUBJECT_EQUAL integer,
    PRIMARY KEY (ISN_BUF_RULE)
);

CREATE TABLE BUF_USER_FOLDER (
    ISN_FOLDER bigint NOT NULL,
    ISN_USER bigint NOT NULL,
    ISDEFAULT integer,
    PRIMARY KEY (ISN_FOLDER, ISN_USER)
);

CREATE TABLE CABINET (
    ISN_CABINET bigint NOT NULL,
    DUE varchar,
    CABINET_NAME varchar,
    FULLNAME varchar,
    PRIMARY KEY (ISN_CABINET)
);

CREATE TABLE CALENDAR_CL (
    ISN_CALENDAR bigint NOT NULL,
    DATE_CALENDAR timestamp,
    DATE_TYPE integer,
    PRIMARY KEY (ISN_CALENDAR)
);

CREATE TABLE CA_CATEGORY (
    ISN_CA_CATEGORY bigint NOT NULL,
    CA_SERIAL varchar,
    CA_SUBJECT varchar,
    ISN_EDS_CATEGORY bigint,
    PRIMARY KEY (ISN_CA_CATEGORY)
);

CREATE TABLE CB_PRINT_INFO (
    ISN_OWNER bigint NOT NULL,
    OWNER_KIND integer NOT NULL,
    PRINT_SURNAME varchar,
    PRINT_SURNAME_DP varchar,
    PRINT_SURNAME_RP varchar,
    PRINT_DUTY varchar,
    PRINT_DEPARTMENT varchar,
    DEPARTMENT_RP varchar,
    NOT_USE_IN_DUTY integer,
    SURNAME varchar,
    NAME varchar,
    PATRON varchar,
    SURNAME_RP varchar,
    NAME_RP varchar,
    PATRON_RP varchar,
    SURNAME_DP varchar,
    NAME_DP varchar,
    PATRON_DP varchar,
    SURNAME_VP varchar,
    NAME_VP varchar,
    PATRON_VP varchar,
    SURNAME_TP varchar,
    NAME_TP varchar,
    PATRON_TP varchar,
    SURNAME_PP varchar,
    NAME_PP varchar,
    PATRON_PP varchar,
    GENDER integer,
    DUTY_RP varchar,
    DUTY_DP varchar,
    DUTY_VP varchar,
    PRIMARY KEY (ISN_OWNER, OWNER_KIND)
);

CREATE TABLE CITIZEN (
    WEIGHT bigint,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    ISN_CITIZEN bigint NOT NULL,
    CITIZEN_SURNAME_SEARCH varchar,
    CITIZEN_CITY_SEARCH varchar,
    CITIZEN_SURNAME varchar,
    CITIZEN_ADDR varchar,
    ISN_REGION bigint,
    ISN_ADDR_CATEGORY bigint,
    CITIZEN_CITY varchar,
    DUE_REGION varchar,
    ZIPCODE varchar,
    PHONE varchar,
    SEX integer,
    N_PASPORT varchar,
    SERIES varchar,
    GIVEN varchar,
    INN varchar,
    SNILS varchar,
    NEW integer,
    E_MAIL varchar,
    EDS_FLAG integer,
    ENCRYPT_FLAG integer,
    ID_CERTIFICATE varchar,
    MAIL_FORMAT integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    SURNAME varchar,
    NAME varchar,
    PATRON varchar,
    BIRTH_DATE timestamp,
    PRIMARY KEY (ISN_CITIZEN)
);

CREATE TABLE CITIZEN_EMAIL (
    ISN_CITIZEN_EMAIL bigint NOT NULL,
    ISN_CITIZEN bigint,
    EMAIL varchar,
    NOTE varchar,
    ORDERNUM integer,
    PRIMARY KEY (ISN_CITIZEN_EMAIL)
);

CREATE TABLE CITIZEN_NORMALIZED (
    ISN_CITIZEN bigint NOT NULL,
    NAME varchar,
    E_MAIL varchar,
    PHONE varchar,
    INN varchar,
    SNILS varchar,
    IS_DELETED integer,
    IS_NEW integer,
    TIMESTAMP timestamp,
    PRIMARY KEY (ISN_CITIZEN)
);

CREATE TABLE CITIZEN_STATUS (
    ISN_CIT_STAT bigint NOT NULL,
    ISN_CITIZEN bigint,
    ISN_STATUS bigint,
    DUE_STATUS varchar,
    PRIMARY KEY (ISN_CIT_STAT)
);

CREATE TABLE CITSTATUS_CL (
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    DUE varchar NOT NULL,
    ISN_NODE bigint,
    IS_NODE integer,
    ISN_HIGH_NODE bigint,
    PARENT_DUE varchar,
    CODE varchar,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (DUE)
);

CREATE TABLE CLASSIF_ITEM_TAG (
    ISN_CLASSIF_ITEM_TAG bigint NOT NULL,
    KIND_OWNER bigint,
    ISN_OWNER bigint,
    ISN_CLASSIF_TAG bigint,
    PRIMARY KEY (ISN_CLASSIF_ITEM_TAG)
);

CREATE TABLE CLASSIF_TAG_CL (
    ISN_CLASSIF_TAG bigint NOT NULL,
    CLASSIF_ID bigint,
    NAME varchar,
    COLOR varchar,
    ORDERNUM bigint,
    DELETED integer,
    PRIMARY KEY (ISN_CLASSIF_TAG)
);

CREATE TABLE CONTACT (
    ISN_CONTACT bigint NOT NULL,
    ISN_ORGANIZ bigint,
    ORDERNUM integer,
    SURNAME varchar,
    DELETED integer,
    DUE varchar,
    IS_NODE integer,
    ID_CERTIFICATE varchar,
    SURNAME_DP varchar,
    DUTY varchar,
    DEPARTMENT varchar,
    PHONE_LOCAL varchar,
    PHONE varchar,
    FAX varchar,
    E_MAIL varchar,
    EDS_FLAG integer,
    ENCRYPT_FLAG integer,
    NOTE varchar,
    MAIL_FORMAT integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    DUE_EXT_DEPARTMENT varchar,
    SEV_INDEX varchar,
    MEDO_ID varchar,
    MEDO_GLOBAL_ID varchar,
    PRIMARY KEY (ISN_CONTACT)
);

CREATE TABLE CUSTOM_STORAGE (
    VALUE_ID varchar NOT NULL,
    VALUE varchar,
    OWNER_KIND integer,
    OWNER_ID varchar,
    ORDERNUM integer,
    PRIMARY KEY (VALUE_ID, ORDERNUM)
);

CREATE TABLE CUSTOM_STORAGE_ID (
    VALUE_ID varchar NOT NULL,
    PRIMARY KEY (VALUE_ID)
);

CREATE TABLE DELIVERY_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    E_SENDING_FLAG integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE DELO_BLOB (
    ISN_BLOB bigint NOT NULL,
    EXTENSION varchar,
    CONTENTS bytea,
    PRIMARY KEY (ISN_BLOB)
);

CREATE TABLE DELO_OWNER (
    ISN_DELO_OWNER bigint NOT NULL,
    NAME varchar,
    ISN_ORGANIZ bigint,
    DUE_ORGANIZ varchar,
    ORG_ID varchar,
    SYS_ID varchar,
    SYS_NAME varchar,
    SYS_VERSION varchar,
    PRIMARY KEY (ISN_DELO_OWNER)
);

CREATE TABLE DEPARTMENT (
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    DUE varchar NOT NULL,
    ISN_NODE bigint,
    IS_NODE integer,
    ISN_HIGH_NODE bigint,
    PARENT_DUE varchar,
    DUE_ORGANIZ varchar,
    ISN_CONTACT bigint,
    START_DATE timestamp,
    END_DATE timestamp,
    SURNAME varchar,
    DEPARTMENT_DUE varchar,
    ISN_CABINET bigint,
    DUTY varchar,
    ORDER_NUM integer,
    DEPARTMENT_INDEX varchar,
    POST_H integer,
    CARD_FLAG integer,
    CARD_NAME varchar,
    PHONE_LOCAL varchar,
    PHONE varchar,
    FAX varchar,
    E_MAIL varchar,
    NUM_CAB varchar,
    DUE_LINK_ORGANIZ varchar,
    ISN_PHOTO bigint,
    FULLNAME varchar,
    CODE varchar,
    SKYPE varchar,
    MEDO_ID varchar,
    NUMCREATION_FLAG integer,
    EXPEDITION_FLAG integer,
    SYNC_ID varchar,
    UNREAD_FLAG integer,
    ZIPCODE varchar,
    ISN_STAMP bigint,
    PRIMARY KEY (DUE)
);

CREATE TABLE DEPARTMENT_REPL (
    ISN_DEPARTMENT_REPL bigint NOT NULL,
    DUE_DEP varchar,
    DUE_REPL varchar,
    START_DATE timestamp,
    END_DATE timestamp,
    PRIMARY KEY (ISN_DEPARTMENT_REPL)
);

CREATE TABLE DEP_REESTR_TYPE (
    DUE_DEP varchar NOT NULL,
    ISN_REESTR_TYPE bigint NOT NULL,
    PRIMARY KEY (DUE_DEP, ISN_REESTR_TYPE)
);

CREATE TABLE DEP_REPLACE (
    DUE varchar NOT NULL,
    START_DATE timestamp,
    END_DATE timestamp,
    REASON varchar,
    DUE_REPLACE varchar,
    HISTORY varchar,
    PRIMARY KEY (DUE)
);

CREATE TABLE DG_FILE_CATEGORY (
    ISN_FILE_CATEGORY bigint NOT NULL,
    DUE_NODE_DG varchar NOT NULL,
    ISN_NODE_DG bigint,
    PRIMARY KEY (ISN_FILE_CATEGORY, DUE_NODE_DG)
);

CREATE TABLE DG_FILE_CONSTRAINT (
    DUE varchar NOT NULL,
    CATEGORY varchar NOT NULL,
    ISN_DOCGROUP bigint,
    MAX_SIZE integer,
    ONE_FILE integer,
    EXTENSIONS varchar,
    PRIMARY KEY (DUE, CATEGORY)
);

CREATE TABLE DOCGROUP_CL (
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    DUE varchar NOT NULL,
    ISN_NODE bigint,
    IS_NODE integer,
    ISN_HIGH_NODE bigint,
    PARENT_DUE varchar,
    IS_COPYCOUNT integer,
    RC_TYPE integer,
    DOCGROUP_INDEX varchar,
    DOCNUMBER_FLAG integer,
    SHABLON varchar,
    EDS_FLAG integer,
    ENCRYPT_FLAG integer,
    TEST_UNIQ_FLAG integer,
    PRJ_NUM_FLAG integer,
    PRJ_SHABLON varchar,
    PRJ_WEIGHT bigint,
    PRJ_AUTO_REG integer,
    PRJ_APPLY_EDS integer,
    PRJ_APPLY2_EDS integer,
    PRJ_APPLY_EXEC_EDS integer,
    PRJ_DEL_AFTER_REG integer,
    PRJ_TEST_UNIQ_FLAG integer,
    ACCESS_MODE integer,
    ACCESS_MODE_FIXED integer,
    INITIATIVE_RESOLUTION integer,
    FULLNAME varchar,
    CODE varchar,
    PROTECT_DEL_PRJ_STATUS integer,
    E_DOCUMENT integer,
    COPY_NUMBER_FLAG integer,
    REG_DATE_PROTECTED integer,
    COPY_NUMBER_FLAG_PRJ integer,
    ISN_DOCVID bigint,
    RES_PROLONGATION integer,
    DELETED_STORE_TERM integer,
    PRIMARY KEY (DUE)
);

CREATE TABLE DOCVID_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    FULLNAME varchar,
    DOCVID_INDEX varchar,
    AP_FLAG integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE DOC_DEFAULT (
    DEFAULT_ID varchar NOT NULL,
    DEFAULT_TYPE varchar,
    KIND_DOC varchar,
    DESCRIPTION varchar,
    CLASSIF_ID integer,
    PRIMARY KEY (DEFAULT_ID)
);

CREATE TABLE DOC_DEFAULT_VALUE (
    DUE varchar NOT NULL,
    DEFAULT_ID varchar NOT NULL,
    ISN_DOCGROUP bigint,
    VALUE varchar,
    PRIMARY KEY (DUE, DEFAULT_ID)
);

CREATE TABLE DOC_DELETED (
    ISN_DOC bigint NOT NULL,
    ORIGINAL_KIND_DOC integer,
    FREE_NUM varchar,
    DOC_DATE timestamp,
    ANNOTAT varchar,
    FILE_COUNT integer,
    REASON varchar,
    DUE_DOCGROUP varchar,
    DEL_WHO bigint,
    DEL_DATE timestamp,
    PRIMARY KEY (ISN_DOC)
);

CREATE TABLE DOC_EXE (
    ISN_DOC_EXE bigint NOT NULL,
    ISN_DOC bigint,
    KIND_DOC integer,
    ORDERNUM integer,
    DUE_PERSON varchar,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_DOC_EXE)
);

CREATE TABLE DOC_FOLDER_ITEM (
    ISN_FOLDER_ITEM bigint NOT NULL,
    ISN_CABINET bigint,
    ISN_FOLDER bigint,
    ISN_DOC bigint,
    ISN_RESOLUTION bigint,
    ISN_REPLY bigint,
    GREEN_FLAG integer,
    REMINDER integer,
    INS_DATE timestamp,
    INS_WHO bigint,
    HOLD integer,
    ACCEPT_FOR_EXEC_WHO bigint,
    ACCEPT_FOR_EXEC_DATE timestamp,
    PRIMARY KEY (ISN_FOLDER_ITEM)
);

CREATE TABLE DOC_RC (
    ISN_DOC bigint NOT NULL,
    KIND_DOC integer,
    DUE_DOCGROUP varchar,
    DOC_DATE timestamp,
    DOC_YEAR integer,
    SECURLEVEL bigint,
    ISN_CARD_REG bigint,
    ISN_CABINET_REG bigint,
    ISN_NOMENC bigint,
    ADRESS_FLAG integer,
    CONSISTS varchar,
    SPECIMEN varchar,
    NOTE varchar,
    ANNOTAT varchar,
    PLAN_DATE timestamp,
    FACT_DATE timestamp,
    DELTA_DATE integer,
    ISCOLLECTIVE integer,
    ISN_DELIVERY bigint,
    INS_DATE timestamp,
    FILE_COUNT integer,
    INS_WHO bigint,
    DUE_PERSON_EXE varchar,
    CONTROL_STATE integer,
    ANONIM integer,
    TEL_NUM varchar,
    CITO integer,
    FILE_COUNT_VISIBLE integer,
    NOTHARDCOPY integer,
    FREE_NUM_SEARCH varchar,
    FREE_NUM varchar,
    ORDER_NUM integer,
    DUE_CARD_REG varchar,
    ACCESS_MODE integer,
    E_DOCUMENT integer,
    OTHER_WHO integer,
    SENDER_NUM varchar,
    EDIT_REASON varchar,
    ISN_DOCVID bigint,
    ISREPEAT integer,
    FREE_NUM_SORT varchar,
    DELETED integer,
    RECEIPT_DATE timestamp,
    PRIMARY KEY (ISN_DOC)
);

CREATE TABLE DOC_SIGN (
    ISN_DOC_SIGN bigint NOT NULL,
    ISN_DOC bigint,
    KIND_DOC integer,
    ORDERNUM integer,
    DUE_PERSON varchar,
    SIGN_NUM varchar,
    SIGN_DATE timestamp,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_DOC_SIGN)
);

CREATE TABLE DOC_TEMPLATES (
    WEIGHT bigint,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    ISN_TEMPLATE bigint NOT NULL,
    NAME_TEMPLATE varchar,
    DESCRIPTION varchar,
    INFO varchar,
    CATEGORY varchar,
    FC_IS_NOT_EMPTY integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    DEPARTMENT_DUE varchar,
    KIND_TEMPLATE integer,
    PRIMARY KEY (ISN_TEMPLATE)
);

CREATE TABLE DOC_WHO (
    ISN_DOC_WHO bigint NOT NULL,
    ISN_DOC bigint,
    KIND_DOC integer,
    ORDERNUM integer,
    DUE_PERSON varchar,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_DOC_WHO)
);

CREATE TABLE DOSSIER (
    ISN_DOSSIER bigint NOT NULL,
    FREE_NUM_SEARCH varchar,
    FREE_NUM varchar,
    ORDER_NUM integer,
    DOSSIER_DATE timestamp,
    TITLE varchar,
    DUE_OWNER varchar,
    ISN_DOS_STATUS bigint,
    SHELF_LIFE varchar,
    DUE_DEP varchar,
    DEPARTMENT_NAME varchar,
    NOTE varchar,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_DOSSIER)
);

CREATE TABLE DOS_ACL (
    ISN_DOS_ACL bigint NOT NULL,
    ISN_DOSSIER bigint,
    DUE_DEP varchar,
    OWNER_FLAG integer,
    RIGHTS varchar,
    FOLDER_FLAG integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_DOS_ACL)
);

CREATE TABLE DOS_DOC (
    ISN_DOS_DOC bigint NOT NULL,
    ISN_DOSSIER bigint,
    ISN_DOC bigint,
    KIND_DOC integer,
    MAIN_FLAG integer,
    WEIGHT bigint,
    NOTE varchar,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_DOS_DOC)
);

CREATE TABLE DOS_FOLDER_ITEM (
    ISN_FOLDER_ITEM bigint NOT NULL,
    ISN_DOS_ACL bigint,
    ISN_FOLDER bigint,
    GREEN_FLAG integer,
    ISN_CABINET bigint,
    PRIMARY KEY (ISN_FOLDER_ITEM)
);

CREATE TABLE DOS_JOURNAL (
    ISN_DOS_JOURNAL bigint NOT NULL,
    ISN_DOSSIER bigint,
    DUE_ORGANIZ varchar,
    DUE_DEP varchar,
    SEND_DATE timestamp,
    RETURN_DATE timestamp,
    NOTE varchar,
    DUE_CONTROLLER varchar,
    CONTROL_DATE timestamp,
    ISN_DOS_STATUS bigint,
    DELETED integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_DOS_JOURNAL)
);

CREATE TABLE DOS_NUMCREATION (
    BASE_ID varchar NOT NULL,
    YEAR_NUMBER integer NOT NULL,
    CURRENT_NUMBER integer NOT NULL,
    FLAG_MAX integer,
    USER_ID varchar,
    LOCK_TIME timestamp,
    PRIMARY KEY (BASE_ID, YEAR_NUMBER, CURRENT_NUMBER)
);

CREATE TABLE DOS_PRJ (
    ISN_DOS_PRJ bigint NOT NULL,
    ISN_PRJ bigint,
    ISN_DOSSIER bigint,
    DOS_NUM varchar,
    PRIMARY KEY (ISN_DOS_PRJ)
);

CREATE TABLE DOS_RUBRIC (
    ISN_DOS_RUBRIC bigint NOT NULL,
    ISN_DOSSIER bigint,
    DUE_RUBRIC varchar,
    ORDERNUM integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_DOS_RUBRIC)
);

CREATE TABLE DOS_STATUS_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    CLEAR_CABINET integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE EDS_CATEGORY_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE EKI_FILE (
    ISN_FILE bigint NOT NULL,
    FILE_KIND integer,
    FILE_NAME varchar,
    CONTENTS bytea,
    PRIMARY KEY (ISN_FILE)
);

CREATE TABLE EKI_LINK (
    ISN_LINK bigint NOT NULL,
    CADRE_KIND integer,
    CADRE_CODE varchar,
    CADRE_PARENT_CODE varchar,
    DUE_DEP varchar,
    PRIMARY KEY (ISN_LINK)
);

CREATE TABLE EKI_PROT (
    ISN_PROT bigint NOT NULL,
    ISN_FILE_IMPORT bigint,
    ISN_FILE_PROT bigint,
    PROCESSING_TIME timestamp,
    CADRE_KIND integer,
    CADRE_CODE varchar,
    RESULT_CODE integer,
    RESULT_TEXT varchar,
    PRIMARY KEY (ISN_PROT)
);

CREATE TABLE EKI_RESULT_DESC (
    RESULT_CODE integer NOT NULL,
    DESCRIPTION varchar,
    PRIMARY KEY (RESULT_CODE)
);

CREATE TABLE EVNT_FEED (
    ISL_EVENT bigint NOT NULL,
    KIND_EVENT integer NOT NULL DEFAULT 2,
    KIND_OBJECT integer,
    OBJECT_ID varchar,
    DUE_DOCGROUP varchar,
    FLAGS varchar,
    TIME_STAMP timestamp,
    DATA_I1 bigint,
    DATA_S1 varchar,
    DATA_D1 timestamp,
    DATA_I2 bigint,
    DATA_S2 varchar,
    DATA_D2 timestamp,
    DATA_I3 bigint,
    DATA_S3 varchar,
    DATA_D3 timestamp,
    DATA_I4 bigint,
    DATA_S4 varchar,
    DATA_D4 timestamp,
    DATA_I5 bigint,
    DATA_S5 varchar,
    DATA_D5 timestamp,
    PRIMARY KEY (ISL_EVENT)
);

CREATE TABLE EVNT_OBSERVED (
    ISN_REQUEST bigint NOT NULL,
    OBJECT_ID varchar NOT NULL,
    EXPIRED timestamp,
    DATA varchar,
    PRIMARY KEY (ISN_REQUEST, OBJECT_ID)
);

CREATE TABLE EVNT_QUEUE_ITEM (
    ISN_SUBSCRIPTION bigint NOT NULL,
    ISN_EVENT bigint NOT NULL,
    KIND_OBJECT integer,
    OBJECT_ID varchar,
    DUE_DOCGROUP varchar,
    FLAGS varchar,
    DATA_I1 bigint,
    DATA_S1 varchar,
    DATA_D1 timestamp,
    DATA_I2 bigint,
    DATA_S2 varchar,
    DATA_D2 timestamp,
    DATA_I3 bigint,
    DATA_S3 varchar,
    DATA_D3 timestamp,
    DATA_I4 bigint,
    DATA_S4 varchar,
    DATA_D4 timestamp,
    DATA_I5 bigint,
    DATA_S5 varchar,
    DATA_D5 timestamp,
    PRIMARY KEY (ISN_SUBSCRIPTION, ISN_EVENT)
);

CREATE TABLE FILE_CATEGORY_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    NAME varchar,
    INS_DATE timestamp,
    INS_WHO bigint,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    DEL_DATE timestamp,
    DEL_WHO bigint,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE FILE_TYPE_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    UNIQUE_FLAG integer,
    TAG varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE FOLDER (
    ISN_FOLDER bigint NOT NULL,
    ISN_CABINET bigint,
    FOLDER_KIND integer,
    USER_COUNT integer,
    PRIMARY KEY (ISN_FOLDER)
);

CREATE TABLE FORMAT_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    PROTECTED integer,
    NOTE varchar,
    FORMAT_TNAME varchar,
    KIND_ADJ integer,
    FILE_ADJ varchar,
    FORMAT_GNAME varchar,
    COLOR integer,
    COMPR integer,
    DEL_COL integer,
    PRIORITET integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE FORUM_DUE (
    ISN_FORUM_THEME bigint NOT NULL,
    DUE_DEP varchar NOT NULL,
    PRIMARY KEY (ISN_FORUM_THEME, DUE_DEP)
);

CREATE TABLE FORUM_MSG (
    ISN_FORUM_MSG bigint NOT NULL,
    ISN_FORUM_THEME bigint,
    MSG_TEXT varchar,
    MSG_TYPE integer,
    MSG_QUOTED integer,
    INS_WHO bigint,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    PRIMARY KEY (ISN_FORUM_MSG)
);

CREATE TABLE FORUM_READ (
    ISN_FORUM_THEME bigint NOT NULL,
    ISN_USER bigint NOT NULL,
    READ_MSG_COUNT integer,
    PRIMARY KEY (ISN_FORUM_THEME, ISN_USER)
);

CREATE TABLE FORUM_THEME (
    ISN_FORUM_THEME bigint NOT NULL,
    THEME_NAME varchar,
    ISN_OWNER bigint,
    KIND_OWNER integer,
    IS_COMMON integer,
    MSG_COUNT integer,
    INS_WHO bigint,
    INS_DATE timestamp,
    MSG_UPD_WHO integer,
    MSG_UPD_DATE timestamp,
    PRIMARY KEY (ISN_FORUM_THEME)
);

CREATE TABLE FORWARD (
    ISN_FORWARD bigint NOT NULL,
    ISN_DOC bigint,
    KIND_DOC integer,
    ISN_USER bigint,
    DUE_CORRESP varchar,
    ISN_CABINET bigint,
    DUE_ADRESAT varchar,
    SEND_DATE timestamp,
    SEND_CARD_ONLY integer,
    PRIMARY KEY (ISN_FORWARD)
);

CREATE TABLE FULL_PROT (

);

CREATE TABLE GD_PROT_QUEUE_ITEM (
    ISN_EVENT bigint NOT NULL,
    OBJECT_ID varchar,
    SURNAME varchar,
    SYSTEM varchar,
    OBJECT_TYPE varchar,
    RESULT_TYPE varchar,
    RESULT varchar,
    OPERATION varchar,
    INS_DATE timestamp,
    PRIMARY KEY (ISN_EVENT)
);

CREATE TABLE INVENTORY (
    ISN_INVENTORY bigint NOT NULL,
    DUE varchar,
    ISN_DOC_RC bigint,
    KIND_DOC integer,
    NOTE varchar,
    DATA_SENT boolean,
    DATE_DATA_SENT timestamp,
    ID_INVENTORY_EXTERNAL varchar,
    PRIMARY KEY (ISN_INVENTORY)
);

CREATE TABLE JOURNAL (
    ISN_JOURNAL bigint NOT NULL,
    ISN_DOC bigint,
    KIND_DOC integer,
    REC_TYPE integer,
    DUE_CORRESP varchar,
    ISN_CABINET bigint,
    DUE_ADRESAT varchar,
    ORIGINAL_NUM integer,
    COPY_NAME varchar,
    OWNER_FLAG integer,
    SEND_DATE timestamp,
    REESTR_DATE timestamp,
    EXPORT_DATE timestamp,
    REESTR_NUM integer,
    ISN_NOMENC bigint,
    NOTES varchar,
    ORIG_FLAG integer,
    VOL_NUM integer,
    VOL_STR integer,
    STR_DOC integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_JOURNAL)
);

CREATE TABLE LIB_FILELINK (
    ISN_FILELINK bigint NOT NULL,
    ISN_LIBRARY bigint,
    PATH varchar,
    ID varchar,
    FILE_EXTENSION varchar,
    PRIMARY KEY (ISN_FILELINK)
);

CREATE TABLE LIB_LIBRARY (
    ISN_LIBRARY bigint NOT NULL,
    NAME varchar,
    DESCRIPTION varchar,
    PRIMARY KEY (ISN_LIBRARY)
);

CREATE TABLE LIB_PARAM (
    ISN_LIB_PARAM bigint NOT NULL,
    ISN_LIBRARY bigint,
    PARAM_NAME varchar,
    PARAM_VALUE varchar,
    PRIMARY KEY (ISN_LIB_PARAM)
);

CREATE TABLE LINK_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    LINK_TYPE integer,
    LINK_DIR integer,
    LINK_INDEX varchar,
    ISN_PARE_LINK bigint,
    TRANSPARENT integer,
    MEDO_ID varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE LIST_ITEMS (
    ISN_LIST bigint NOT NULL,
    REF_ISN bigint NOT NULL,
    WEIGHT bigint,
    NOTE varchar,
    PRIMARY KEY (ISN_LIST, REF_ISN)
);

CREATE TABLE MEDO_DISPATCHER_PROT (
    ISN_MEDO_DISPATCHER_PROT bigint NOT NULL,
    ID_MSG varchar,
    ID_DOC varchar,
    DOC_TYPE integer,
    FORMAT varchar,
    MSG_DIRECTION integer,
    IS_DSP integer,
    RESULT_STATUS integer,
    GATE_CONTACT_DATE timestamp,
    NODE_CONTACT_DATE timestamp,
    SENDER_GATE_ID varchar,
    SENDER_ORGANIZ_ID varchar,
    SENDER_ORGANIZ_NAME varchar,
    RECEIVER_ORGANIZ_ID varchar,
    RECEIVER_ORGANIZ_NAME varchar,
    LOCAL_FOLDER varchar,
    PROT_COMMENT varchar,
    ISN_MEDO_NODE bigint,
    PRIMARY KEY (ISN_MEDO_DISPATCHER_PROT)
);

CREATE TABLE MEDO_NODE_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    NAME varchar,
    DIRECTORY varchar,
    PASSWORD varchar,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE MEDO_PARTICIPANT (
    ISN_ORGANIZ bigint NOT NULL,
    GATE varchar,
    GATE_ID varchar,
    MSGFORMAT varchar,
    GATE_OWNER integer,
    DUE_ORGANIZ varchar,
    ISN_REAL_ORGANIZ bigint,
    DUE_REAL_ORGANIZ varchar,
    ISN_MAIN_NODE bigint,
    ISN_DSP_NODE bigint,
    PRIMARY KEY (ISN_ORGANIZ)
);

CREATE TABLE MIPA_DIGEST (
    ID bigint NOT NULL,
    MIPA_POINT varchar,
    MIPA_ID varchar,
    CREATED_AT timestamp,
    REVOKED_AT timestamp,
    PRINCIPAL_NAME varchar,
    PRINCIPAL_ORG varchar,
    DELEGATE_NAME varchar,
    DELEGATE_POST varchar,
    VALID_FROM timestamp,
    VALID_TO timestamp,
    AUTHORITY_CODES varchar,
    AUTHORITY_TEXT varchar,
    DUE_PERSON varchar,
    DELEGATE_INN varchar,
    PRINCIPAL_INN varchar,
    PRIMARY KEY (ID)
);

CREATE TABLE NOMENKL_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    DUE varchar,
    CLOSED integer,
    YEAR_NUMBER integer,
    END_YEAR integer,
    SECURITY varchar,
    STORE_TIME integer,
    SHELF_LIFE varchar,
    NOM_NUMBER varchar,
    ARTICLE varchar,
    CLOSE_WHO bigint,
    CLOSE_DATE timestamp,
    DOC_UID varchar,
    ARCH_DATE timestamp,
    ARCH_FLAG integer,
    E_DOCUMENT integer,
    NOM_NUMBER_SORT varchar,
    INS_WHO bigint,
    INS_DATE timestamp,
    UPD_WHO bigint,
    UPD_DATE timestamp,
    ISN_INVENTORY bigint,
    ID_CASE_EXTERNAL bigint,
    ORDER_BY_INVENTORY integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE NTFY_MSG_TEXT (
    ISN_NTFY_MSG_TEXT bigint NOT NULL,
    CODE varchar,
    MSG_MOMENT integer,
    MSG_TEXT varchar,
    MSG_ADDTEXT varchar,
    OPERATION_TAGS varchar,
    EXAMPLE_TEXT varchar,
    EXAMPLE_ADDTEXT varchar,
    PRIMARY KEY (ISN_NTFY_MSG_TEXT)
);

CREATE TABLE NTFY_OPERATION (
    CODE varchar NOT NULL,
    NAME varchar,
    KIND integer,
    MSG_HEADER varchar,
    MSG_TEXT varchar,
    MSG_EXTEND_TEXT varchar,
    MSG_EXTEND_TEXT2 varchar,
    NOTE varchar,
    PARENT_CODE varchar,
    LAYER integer,
    PRIMARY KEY (CODE)
);

CREATE TABLE NTFY_SYSTEM_PARAMS (
    SERVICE_ID varchar NOT NULL,
    SYSTEM_STATE integer,
    MAX_EVENT_COUNT integer,
    SERVICE_HOST varchar,
    SERVICE_PORT integer,
    SERVICE_NAME varchar,
    PRIMARY KEY (SERVICE_ID)
);

CREATE TABLE NTFY_USER_EMAIL (
    ISN_NTFY_USER_EMAIL bigint NOT NULL,
    ISN_USER bigint,
    EMAIL varchar,
    IS_ACTIVE integer,
    WEIGHT bigint,
    EXCLUDE_OPERATION varchar,
    PRIMARY KEY (ISN_NTFY_USER_EMAIL)
);

CREATE TABLE NUMCREATION (
    ISN_DOCGROUP bigint NOT NULL,
    YEAR_NUMBER integer NOT NULL,
    CURRENT_NUMBER integer NOT NULL,
    ISN_NUM_BASE bigint NOT NULL,
    FLAG_MAX integer,
    USER_ID varchar,
    LOCK_TIME timestamp,
    PRIMARY KEY (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE)
);

CREATE TABLE OBJ_TEMPLATE (
    ISN_OBJ_TEMPLATE bigint NOT NULL,
    ISN_USER bigint,
    CATEGORY varchar,
    NAME varchar,
    WEIGHT bigint,
    FORMAT varchar,
    REF_ISN_OBJ_TEMPLATE bigint,
    BODY bytea,
    PRIMARY KEY (ISN_OBJ_TEMPLATE)
);

CREATE TABLE ORGANIZATION_NORMALIZED (
    DUE_ORGANIZ varchar NOT NULL,
    ISN_ORGANIZ bigint,
    NAME varchar,
    NAME_FULLTEXT varchar,
    ORG_TYPE varchar,
    ORG_DESC varchar,
    SHORT_NAME varchar,
    EMAIL varchar,
    INN varchar,
    OGRN varchar,
    NOTE varchar,
    IS_DELETED integer,
    IS_NEW integer,
    TIMESTAMP timestamp,
    PRIMARY KEY (DUE_ORGANIZ)
);

CREATE TABLE ORGANIZ_CL (
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    DUE varchar NOT NULL,
    ISN_NODE bigint,
    IS_NODE integer,
    ISN_HIGH_NODE bigint,
    PARENT_DUE varchar,
    CLASSIF_NAME_SEARCH varchar,
    CITY varchar,
    ADDRESS varchar,
    ISN_REGION bigint,
    INN varchar,
    ISN_ADDR_CATEGORY bigint,
    ISN_ORGANIZ_TYPE bigint,
    DUE_REGION varchar,
    CODE varchar,
    SERTIFICAT varchar,
    LAW_ADRESS varchar,
    OKONH varchar,
    OKPO varchar,
    NEW_RECORD integer,
    MAIL_FOR_ALL integer,
    ZIPCODE varchar,
    FULLNAME varchar,
    OGRN varchar,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    TERM_EXEC integer,
    TERM_EXEC_TYPE integer,
    ISN_GROUP_INVENTORY bigint,
    PRIMARY KEY (DUE)
);

CREATE TABLE ORG_TYPE_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE PACK_ITEMS (
    ISN_PACKITEM bigint NOT NULL,
    ISN_PACKAGE bigint,
    ORDER_NUM integer,
    ISN_DOC bigint,
    ISN_REF_SEND bigint,
    CONSISTS varchar,
    DOC_NAME varchar,
    PRIMARY KEY (ISN_PACKITEM)
);

CREATE TABLE PASS_STOP_LIST (
    ISN_PASS_STOP_LIST bigint NOT NULL,
    CLASSIF_NAME varchar,
    PRIMARY KEY (ISN_PASS_STOP_LIST)
);

CREATE TABLE POST_RANGE (
    ISN_POST_RANGE bigint NOT NULL,
    DUE_DEP varchar,
    POST_INDEX varchar,
    SERIAL integer,
    MIN_NUMBER integer,
    MAX_NUMBER integer,
    CURR_NUMBER integer,
    WEIGHT bigint,
    BLOCKED integer,
    FIRST_DATE timestamp,
    PRIMARY KEY (ISN_POST_RANGE)
);

CREATE TABLE PRINT_FILE_FORMAT (
    PRINT_FILE_FORMAT_ID integer NOT NULL,
    PRINT_FORM_ID integer,
    FORMAT integer,
    WEIGHT bigint,
    IS_DEFAULT integer,
    PRIMARY KEY (PRINT_FILE_FORMAT_ID)
);

CREATE TABLE PRINT_FORM (
    ID bigint NOT NULL,
    NAME varchar,
    UI_NAME varchar,
    DESCRIPTION varchar,
    KIND integer,
    PRINT_FORM_CATEGORY_ID integer,
    IS_DELETED integer,
    IS_DEFAULT integer,
    IS_PROTECTED integer,
    WEIGHT bigint,
    TEMPLATE_FILE_EXTENSION varchar,
    TEMPLATE_FILE_TIMESTAMP timestamp,
    PRIMARY KEY (ID)
);

CREATE TABLE PRINT_FORM_CATEGORY (
    PRINT_FORM_CATEGORY_ID integer NOT NULL,
    NAME varchar,
    DATA_TYPE varchar,
    LIST_FLAG integer,
    WEIGHT bigint,
    NOTE varchar,
    PRIMARY KEY (PRINT_FORM_CATEGORY_ID)
);

CREATE TABLE PRJ_DEFAULT (
    DEFAULT_ID varchar NOT NULL,
    DEFAULT_TYPE varchar,
    DESCRIPTION varchar,
    CLASSIF_ID integer,
    PRIMARY KEY (DEFAULT_ID)
);

CREATE TABLE PRJ_DEFAULT_VALUE (
    DUE varchar NOT NULL,
    DEFAULT_ID varchar NOT NULL,
    ISN_DOCGROUP bigint,
    VALUE varchar,
    PRIMARY KEY (DUE, DEFAULT_ID)
);

CREATE TABLE PRJ_EXEC (
    ISN_PRJ_EXEC bigint NOT NULL,
    ISN_PRJ bigint,
    DUE_PERSON varchar,
    ORDER_NUM integer,
    ORDERNUM integer,
    ADDINFO varchar,
    CAN_MANAGE_EXEC integer DEFAULT 0,
    CAN_WORK_WITH_PRJ integer DEFAULT 0,
    CAN_WORK_WITH_FILES integer DEFAULT 0,
    CAN_MANAGE_APPROVAL integer DEFAULT 0,
    CAN_MANAGE_PROCESS integer,
    CAN_MANAGE_ENDORSE integer,
    CAN_MANAGE_SIGN integer,
    FOLDER_FLAG integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_PRJ_EXEC)
);

CREATE TABLE PRJ_FOLDER_ITEM (
    ISN_FOLDER_ITEM bigint NOT NULL,
    ISN_PRJ bigint,
    ISN_PRJ_VISA_SIGN bigint,
    ISN_FOLDER bigint,
    ISN_CABINET bigint,
    GREEN_FLAG integer,
    INS_WHO bigint,
    INS_DATE timestamp,
    ISN_PRJ_EXEC bigint,
    PRIMARY KEY (ISN_FOLDER_ITEM)
);

CREATE TABLE PRJ_FORUM (
    ISN_PRJ_FORUM bigint NOT NULL,
    ISN_PRJ bigint,
    THEME_TEXT varchar,
    FORUM_TEXT varchar,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    PRIMARY KEY (ISN_PRJ_FORUM)
);

CREATE TABLE PRJ_NUMCREATION (
    ISN_DOCGROUP bigint NOT NULL,
    YEAR_NUMBER integer NOT NULL,
    CURRENT_NUMBER integer NOT NULL,
    ISN_NUM_BASE bigint NOT NULL,
    FLAG_MAX integer,
    USER_ID varchar,
    LOCK_TIME timestamp,
    PRIMARY KEY (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE)
);

CREATE TABLE PRJ_RC (
    ISN_PRJ bigint NOT NULL,
    PRJ_DATE timestamp,
    DUE_DOCGROUP varchar,
    PRJ_YEAR integer,
    SECURLEVEL bigint,
    ANNOTAT varchar,
    PLAN_DATE timestamp,
    PRJ_STAGE integer,
    NOTE varchar,
    CURRENT_FLAG integer,
    FREE_NUM_SEARCH varchar,
    FREE_NUM varchar,
    ORDER_NUM integer,
    FILE_COUNT integer,
    ISN_NOMENKL bigint,
    DEL_AFTER_REG integer,
    APPLY_EDS integer,
    APPLY2_EDS integer,
    APPLY_EXEC_EDS integer,
    AUTO_REG integer,
    SPECIMEN varchar,
    CONSISTS varchar,
    PRJ_VERSION integer,
    ISN_PRJ_BATCH bigint,
    FILE_COUNT_VISIBLE integer,
    E_DOCUMENT integer,
    ISN_DOCVID bigint,
    INS_DATE timestamp,
    INS_WHO bigint,
    ISN_PRJ_STAGE bigint,
    TO_REG_DATE timestamp,
    PRIMARY KEY (ISN_PRJ)
);

CREATE TABLE PRJ_REF_RUBRIC (
    ISN_PRJ_REF_RUBRIC bigint NOT NULL,
    ISN_REF_PRJ bigint,
    DUE_RUBRIC varchar,
    ORDERNUM integer,
    INS_DATE timestamp,
    INS_WHO bigint,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_PRJ_REF_RUBRIC)
);

CREATE TABLE PRJ_REF_SEND (
    ISN_PRJ_REF_SEND bigint NOT NULL,
    ISN_REF_DOC bigint,
    DUE_ORGANIZ varchar,
    DUE_DEP varchar,
    ISN_CITIZEN bigint,
    ISN_CONTACT bigint,
    SENDING_TYPE integer,
    SEND_PERSON varchar,
    CONSISTS varchar,
    NOTE varchar,
    ORDERNUM integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    ISN_DELIVERY bigint,
    E_ADDRESS varchar,
    ISN_ADDRESS bigint,
    KIND_DOC integer,
    PRIMARY KEY (ISN_PRJ_REF_SEND)
);

CREATE TABLE PRJ_RETURN (
    ISN_PRJ_RETURN bigint NOT NULL,
    ISN_PRJ bigint,
    REASON varchar,
    RETURN_DATE timestamp,
    INS_WHO bigint,
    INS_DATE timestamp,
    PRIMARY KEY (ISN_PRJ_RETURN)
);

CREATE TABLE PRJ_STAGE_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRJ_STAGE integer,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE PRJ_VERSION (
    ISN_OWNER bigint NOT NULL,
    ISN_PRJ bigint NOT NULL,
    CURRENT_FLAG integer,
    PRJ_VERSION integer,
    PRIMARY KEY (ISN_OWNER, ISN_PRJ)
);

CREATE TABLE PRJ_VISA_SIGN (
    ISN_PRJ_VISA_SIGN bigint NOT NULL,
    ISN_PRJ bigint,
    KIND integer,
    SIGN_TYPE integer,
    REP_DATE timestamp,
    DUE_PERSON varchar,
    DUE_PERSON_PARENT varchar,
    WAIT_FLAG integer,
    WEIGHT_SND bigint,
    TERM integer,
    TERM_FLAG integer,
    TERM_DATE timestamp,
    ISN_VISA_TYPE bigint,
    RECEIVE_DATE timestamp,
    REP_TEXT varchar,
    RESERVE_FOLDER_FLAG integer,
    NOTE varchar,
    WEIGHT bigint,
    INS_DATE timestamp,
    INS_WHO bigint,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    PROT_COMMENT varchar,
    ALLOW_FILE_CHANGE integer,
    SYS_NOTE integer,
    PRIMARY KEY (ISN_PRJ_VISA_SIGN)
);

CREATE TABLE PROLONGATION (
    ISN_PROLONGATION bigint NOT NULL,
    ISN_RESOLUTION bigint,
    ISN_LINKED_DOC bigint,
    ISN_PROLONGATION_REASON bigint,
    PLAN_DATE timestamp,
    PREV_PLAN_DATE timestamp,
    DUE_DEP varchar,
    LINKED_NUM varchar,
    INS_WHO bigint,
    INS_DATE timestamp,
    PRIMARY KEY (ISN_PROLONGATION)
);

CREATE TABLE PROLONGATION_REASON_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE PROT (

);

CREATE TABLE PROT_FILE_SSCAN (
    ISN_PROT bigint NOT NULL,
    NUM_PP integer NOT NULL,
    SCAN_NUM integer,
    NAME_FILE varchar,
    STATUS_FILE integer,
    CNT_LIST_FILE integer,
    DATE_DEL timestamp,
    ISN_DEL bigint,
    PRIMARY KEY (ISN_PROT, NUM_PP)
);

CREATE TABLE PROT_INFO (
    ISN_PROT_INFO bigint NOT NULL,
    INFO varchar,
    PRIMARY KEY (ISN_PROT_INFO)
);

CREATE TABLE PROT_NAME (
    TABLE_ID varchar NOT NULL,
    OPER_ID varchar NOT NULL,
    SUBOPER_ID varchar NOT NULL,
    OPER_DESCRIBE varchar NOT NULL,
    DESCRIBTION varchar,
    NOTE varchar,
    VIEW_PARM_POSITION integer,
    PRIMARY KEY (TABLE_ID, OPER_ID, SUBOPER_ID, OPER_DESCRIBE)
);

CREATE TABLE PROT_STREAM_SCAN (
    ISN_PROT bigint NOT NULL,
    ISN_RC bigint,
    KIND_RC integer,
    DATE_PRINT timestamp,
    ISN_USER_BARCODE bigint,
    DATE_SCAN timestamp,
    ISN_USER_SCAN bigint,
    CNT_LIST integer,
    CNT_SC_T integer,
    CNT_SC_G integer,
    CNT_READY_T integer,
    CNT_READY_G integer,
    CNT_DEL_T integer,
    CNT_DEL_G integer,
    CNT_ATT_T integer,
    CNT_ATT_G integer,
    CNT_NATT_T integer,
    CNT_NATT_G integer,
    CNT_SAVE_NATT_T integer,
    CNT_SAVE_NATT_G integer,
    CLOSE_PROT integer,
    LOCK_FLAG integer,
    NOTE varchar,
    DATE_WRITE_DB timestamp,
    EHD_DOCTYPE varchar,
    PRIMARY KEY (ISN_PROT)
);

CREATE TABLE READ_PROT (
    REF_ISN bigint NOT NULL,
    USER_ISN bigint NOT NULL,
    TABLE_ID varchar NOT NULL,
    TIME_STAMP timestamp,
    PRIMARY KEY (REF_ISN, USER_ISN, TABLE_ID)
);

CREATE TABLE REESTRTYPE_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    ISN_ADDR_CATEGORY bigint,
    ISN_DELIVERY bigint,
    FLAG_TYPE integer,
    EMERGENCY varchar,
    IMPOTANCE varchar,
    GROUP_MAIL integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE REESTR_NEW (
    ISN_REESTR bigint NOT NULL,
    ISN_REESTR_TYPE bigint,
    FREE_NUM varchar,
    ISN_DELIVERY bigint,
    SEND_DATE timestamp,
    REESTR_YEAR integer,
    STATUS integer,
    TAKE_CODES integer,
    NOTE varchar,
    INS_WHO bigint,
    INS_DATE timestamp,
    IS_PERSONAL integer,
    NUMCREATION_FLAG integer,
    RTM varchar,
    ISN_USER bigint,
    DUE_EXPEDITION varchar,
    PACKAGE_CNT integer,
    DOC_CNT integer,
    PRIMARY KEY (ISN_REESTR)
);

CREATE TABLE REF_ACCESS_CARD (
    ISN_REF_DOC bigint NOT NULL,
    DUE varchar NOT NULL,
    KIND_DOC integer,
    DATE_CARD timestamp,
    CONTROL_STATE integer,
    ISN_RESOLUTION bigint,
    HOLD integer,
    PRIMARY KEY (ISN_REF_DOC, DUE)
);

CREATE TABLE REF_CONTEXT (
    ISN_REF_CONTEXT bigint NOT NULL,
    ISN_REF_DOC bigint,
    KIND_DOC integer,
    PRIMARY KEY (ISN_REF_CONTEXT)
);

CREATE TABLE REF_CORRESP (
    ISN_REF_CORRESP bigint NOT NULL,
    ISN_DOC_INP bigint,
    KIND_DOC integer,
    DUE_ORGANIZ varchar,
    CORRESP_KIND integer,
    CORRESP_NUM varchar,
    CORRESP_NUM_SEARCH varchar,
    CORRESP_DATE timestamp,
    CORRESP_SIGN varchar,
    CORRESP_SIGN_SEARCH varchar,
    TEL_NUM varchar,
    ANNOTAT varchar,
    CONSISTS varchar,
    NOTE varchar,
    DOC_NAME varchar,
    ISN_CONTACT bigint,
    ORDERNUM integer,
    SENDER_FLAG integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_REF_CORRESP)
);

CREATE TABLE REF_FILE (
    ISN_REF_FILE bigint NOT NULL,
    ISN_REF_DOC bigint,
    KIND_DOC integer,
    CATEGORY varchar,
    ISN_USER_LOCK bigint,
    ISN_USER_EDIT bigint,
    SECURLEVEL bigint,
    NAME varchar,
    FILESIZE integer,
    DESCRIPTION varchar,
    LOCK_FLAG integer,
    SCAN_NUM integer,
    EDS_CNT integer,
    GR_STORAGE integer,
    ORDERNUM integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    DONTDEL_FLAG integer,
    ISN_USER_DONTDEL bigint,
    IS_HIDDEN integer,
    APPLY_EDS integer,
    SEND_ENABLED integer,
    ISN_FILELINK bigint,
    UPD_CONTENT_DATE timestamp,
    ACCESS_MODE integer,
    ISN_FILE_TYPE bigint,
    TAG varchar,
    ISN_REF_FILE_BATCH bigint,
    ISN_OBJECT bigint,
    REF_FILE_TYPE integer,
    VERSION_NUM integer,
    VERSION_NOTE varchar,
    ISN_FILE_CATEGORY bigint,
    LOCK_DATE timestamp,
    IS_CURRENT integer,
    PAGES_CNT integer,
    PAGE_SIZE integer,
    PRIMARY KEY (ISN_REF_FILE)
);

CREATE TABLE REF_FILE_ACCESS (
    ISN_REF_FILE_ACCESS bigint NOT NULL,
    ISN_REF_FILE bigint,
    DUE_DEP varchar,
    PRIMARY KEY (ISN_REF_FILE_ACCESS)
);

CREATE TABLE REF_FILE_EDS (
    ISN_REF_FILE_EDS bigint NOT NULL,
    ISN_REF_FILE bigint,
    CERTIFICATE_OWNER varchar,
    SIGNING_DATE timestamp,
    ISN_USER bigint,
    ISN_SIGN_KIND bigint,
    DUE_PERSON varchar,
    SIGN_TEXT varchar,
    EDS_HASH_STATUS integer,
    EDS_CERT_STATUS varchar,
    EDS_STATUS_TIME timestamp,
    MIPA_DIGEST_ID bigint,
    MIPA_VALIDITY integer,
    MIPA_AUTHORITY integer,
    MIPA_AUTHORITY_CHECKER bigint,
    MIPA_AUTHORITY_TIME timestamp,
    PRIMARY KEY (ISN_REF_FILE_EDS)
);

CREATE TABLE REF_FILE_VERSION (
    ISN_REF_DOC bigint NOT NULL,
    PRIMARY KEY (ISN_REF_DOC)
);

CREATE TABLE REF_LETTER (
    ISN_REF_LETTER bigint NOT NULL,
    ISN_DOC_INP bigint,
    ISN_CITIZEN bigint,
    TEL_NUM varchar,
    NEEDANSWER integer,
    ORDERNUM integer,
    INS_DATE timestamp,
    INS_WHO bigint,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_REF_LETTER)
);

CREATE TABLE REF_LINK (
    ISN_REF_LINK bigint NOT NULL,
    ISN_REF_DOC bigint,
    KIND_DOC integer,
    ISN_CLLINK bigint,
    LINKED_NUM varchar,
    ISN_LINKED_DOC bigint,
    ORDERNUM integer,
    REG_COUNT integer,
    URL_STR varchar,
    TRANSPARENT integer,
    TRANSPARENT_PARE integer,
    INS_DATE timestamp,
    INS_WHO bigint,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    DELETED integer,
    KIND_LINKED_DOC integer,
    PRIMARY KEY (ISN_REF_LINK)
);

-- Связка хранится двумя записями: на связанном объекте (РК или РКПД) - парная, с парным типом
-- связки (LINK_CL.ISN_PARE_LINK), обратной ссылкой и переставленными признаками прозрачности.
-- Парная запись пишется, меняется и удаляется вместе со связкой.
CREATE FUNCTION ref_link_pare() RETURNS trigger LANGUAGE plpgsql AS $$
DECLARE
    old_pare bigint;
BEGIN
    IF pg_trigger_depth() > 1 THEN
        RETURN NULL;
    END IF;
    IF TG_OP <> 'INSERT' THEN
        SELECT ISN_PARE_LINK INTO old_pare FROM LINK_CL WHERE ISN_LCLASSIF = OLD.ISN_CLLINK;
    END IF;
    IF TG_OP = 'DELETE' THEN
        DELETE FROM REF_LINK WHERE ISN_REF_DOC = OLD.ISN_LINKED_DOC AND ISN_LINKED_DOC = OLD.ISN_REF_DOC AND ISN_CLLINK = old_pare;
        RETURN NULL;
    END IF;
    IF TG_OP = 'UPDATE' THEN
        UPDATE REF_LINK SET ISN_CLLINK = (SELECT ISN_PARE_LINK FROM LINK_CL WHERE ISN_LCLASSIF = NEW.ISN_CLLINK),
            TRANSPARENT = COALESCE(NEW.TRANSPARENT_PARE, 0), TRANSPARENT_PARE = NEW.TRANSPARENT
        WHERE ISN_REF_DOC = OLD.ISN_LINKED_DOC AND ISN_LINKED_DOC = OLD.ISN_REF_DOC AND ISN_CLLINK = old_pare;
        RETURN NULL;
    END IF;
    INSERT INTO REF_LINK (ISN_REF_LINK, ISN_REF_DOC, KIND_DOC, ISN_CLLINK, LINKED_NUM, ISN_LINKED_DOC, KIND_LINKED_DOC, ORDERNUM,
        TRANSPARENT, TRANSPARENT_PARE, INS_DATE, INS_WHO)
    SELECT nextval('SEQ_REF_LINK'), NEW.ISN_LINKED_DOC, NEW.KIND_LINKED_DOC, l.ISN_PARE_LINK,
        (SELECT format('%s от %s %s', d.FREE_NUM, to_char(d.DOC_DATE, 'DD/MM/YYYY'), g.CLASSIF_NAME)
         FROM (SELECT FREE_NUM, DOC_DATE, DUE_DOCGROUP FROM DOC_RC WHERE NEW.KIND_DOC <> 7 AND ISN_DOC = NEW.ISN_REF_DOC
               UNION ALL SELECT FREE_NUM, PRJ_DATE, DUE_DOCGROUP FROM PRJ_RC WHERE NEW.KIND_DOC = 7 AND ISN_PRJ = NEW.ISN_REF_DOC) d
         LEFT JOIN DOCGROUP_CL g ON g.DUE = d.DUE_DOCGROUP),
        NEW.ISN_REF_DOC, NEW.KIND_DOC,
        (SELECT COALESCE(MAX(ORDERNUM), 0) + 1 FROM REF_LINK WHERE ISN_REF_DOC = NEW.ISN_LINKED_DOC),
        COALESCE(NEW.TRANSPARENT_PARE, 0), NEW.TRANSPARENT, NEW.INS_DATE, NEW.INS_WHO
    FROM LINK_CL l
    WHERE l.ISN_LCLASSIF = NEW.ISN_CLLINK AND l.ISN_PARE_LINK IS NOT NULL AND NEW.ISN_LINKED_DOC IS NOT NULL
        AND NOT EXISTS (SELECT 1 FROM REF_LINK WHERE ISN_REF_DOC = NEW.ISN_LINKED_DOC AND ISN_LINKED_DOC = NEW.ISN_REF_DOC AND ISN_CLLINK = l.ISN_PARE_LINK);
    RETURN NULL;
END $$;
CREATE TRIGGER ref_link_pare AFTER INSERT OR UPDATE OF ISN_CLLINK, TRANSPARENT, TRANSPARENT_PARE OR DELETE ON REF_LINK
    FOR EACH ROW EXECUTE FUNCTION ref_link_pare();

CREATE TABLE REF_RUBRIC (
    ISN_REF_RUBRIC bigint NOT NULL,
    ISN_REF_DOC bigint,
    KIND_DOC integer,
    DUE_RUBRIC varchar,
    ORDERNUM integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_REF_RUBRIC)
);

CREATE TABLE REF_SEND (
    ISN_REF_SEND bigint NOT NULL,
    ISN_REF_DOC bigint,
    KIND_DOC integer,
    DUE_ORGANIZ varchar,
    ISN_CITIZEN bigint,
    DUE_DEP varchar,
    ISN_REESTR bigint,
    SEND_PERSON varchar,
    ISN_DELIVERY bigint,
    BLANK_NUM varchar,
    CONSISTS varchar,
    NOTE varchar,
    SEND_DATE timestamp,
    ANSWER integer,
    SENDING_TYPE integer,
    FLAG_ORIGINAL integer,
    ISN_CONTACT bigint,
    ISN_SENDUSER bigint,
    ORDERNUM integer,
    REG_N varchar,
    REG_DATE timestamp,
    ISN_MESSAGE bigint,
    ISN_ADDRESS bigint,
    DUE_SENDING_DEP varchar,
    E_ADDRESS varchar,
    ANSWER_DATE timestamp,
    INS_DATE timestamp,
    INS_WHO bigint,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_REF_SEND)
);

CREATE TABLE REF_SOISP (
    ISN_REF_SOISP bigint NOT NULL,
    ISN_DOC_OUT bigint,
    DUE_ORGANIZ varchar,
    SOISP_NUM varchar,
    SOISP_DATE timestamp,
    SOISP_PERSON varchar,
    ISN_CONTACT bigint,
    ORDERNUM integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_REF_SOISP)
);

CREATE TABLE REF_UFOLDER (
    ISN_REF_UFOLDER bigint NOT NULL,
    ISN_REF_DOC bigint NOT NULL,
    CREATE_DATE timestamp,
    NOTE varchar,
    KIND_DOC integer,
    PRIMARY KEY (ISN_REF_UFOLDER, ISN_REF_DOC)
);

CREATE TABLE REF_VISA (
    ISN_REF_VISA bigint NOT NULL,
    ISN_DOC_OUT bigint,
    DUE_PERSON varchar,
    VISA_DATE timestamp,
    NOTE varchar,
    ORDERNUM integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_REF_VISA)
);

CREATE TABLE REGION_CL (
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    DUE varchar NOT NULL,
    ISN_NODE bigint,
    IS_NODE integer,
    ISN_HIGH_NODE bigint,
    PARENT_DUE varchar,
    CODE integer,
    COD_OKATO varchar,
    PRIMARY KEY (DUE)
);

CREATE TABLE REMINDER (
    ISN_REMINDER bigint NOT NULL,
    ISN_REPLY bigint,
    INS_DATE timestamp,
    INS_WHO bigint,
    REMINDER_TEXT varchar,
    READ_DATE timestamp,
    READ_WHO integer,
    PRIMARY KEY (ISN_REMINDER)
);

CREATE TABLE REPEAT_RES (
    ISN_REPEAT_RES bigint NOT NULL,
    ISN_RESOLUTION bigint,
    ISN_ACTIVE_RESOLUTION bigint,
    INTERVAL_TYPE integer,
    INTERVAL_SUBTYPE integer,
    BASE_DATE timestamp,
    REPEAT_DATE timestamp,
    IS_WORKDAY integer,
    DAY_NUMBER integer,
    WEEK_NUMBER integer,
    MONTH_NUMBER integer,
    WEEK_DAYS varchar,
    EXPIRE_DATE timestamp,
    REPEAT_COUNT integer,
    PLAN_INTERVAL_SUBTYPE integer,
    PLAN_IS_WORKDAY integer,
    PLAN_DAY_NUMBER integer,
    PLAN_WEEK_NUMBER integer,
    PLAN_MONTH_NUMBER integer,
    PLAN_WEEK_DAYS varchar,
    REPEAT_PLAN_DATE timestamp,
    PRIMARY KEY (ISN_REPEAT_RES)
);

CREATE TABLE REPLY (
    ISN_REPLY bigint NOT NULL,
    ISN_RESOLUTION bigint,
    DUE varchar,
    MAIN_FLAG integer,
    ORDER_EXEC integer,
    IS_CABINET integer,
    REMINDER_TOTAL integer,
    REMINDER_UNREAD integer,
    RECEPT_DATE timestamp,
    NOTE varchar,
    PLAN_DATE timestamp,
    REPLY_DATE timestamp,
    DELTA_DATE integer,
    REPLY_TEXT varchar,
    ISN_STATUS_REPLY bigint,
    ISN_LINKED_DOC bigint,
    INTERIM_ACCEPTED integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_REPLY)
);

CREATE TABLE REPORT_CLAIM (
    ISN_REPORT_CLAIM bigint NOT NULL,
    ISN_USER bigint,
    REPORT_NAME varchar,
    REPORT_STATUS integer,
    START_DATETIME timestamp,
    FREQUENCY integer,
    TERMINATION_DATE timestamp,
    WEEK_MONTH_DAYS varchar,
    MONTH_DATES varchar,
    ISN_REQUEST bigint,
    LAST_EXEC_DATETIME timestamp,
    PRIMARY KEY (ISN_REPORT_CLAIM)
);

CREATE TABLE REPORT_RESULT (
    ISN_REPORT_RESULT bigint NOT NULL,
    ISN_REPORT_CLAIM bigint,
    ISN_USER bigint,
    REPORT_NAME varchar,
    REPORT_STATUS varchar,
    CREATED_AT timestamp,
    FILE_SIZE integer,
    READ_FLAG integer,
    PRIMARY KEY (ISN_REPORT_RESULT)
);

CREATE TABLE RESOLUTION (
    ISN_RESOLUTION bigint NOT NULL,
    ISN_PARENT_RESOLUTION bigint,
    ISN_REF_DOC bigint,
    KIND_DOC integer,
    LAYER integer,
    DUE varchar,
    RESOLUTION_DATE timestamp,
    SEND_DATE timestamp,
    PLAN_DATE timestamp,
    INTERIM_DATE timestamp,
    FACT_DATE timestamp,
    DELTA_DATE integer,
    ISN_CATEGORY bigint,
    KIND_RESOLUTION integer,
    ITEM_NUMBER varchar,
    DUE_CONTROLLER varchar,
    ACCEPT_CONTROL integer,
    CONTROL_STATE integer,
    CONFIDENTIONAL integer,
    CASCADE_CONTROL integer,
    ISN_STATUS_EXEC bigint,
    NOTE varchar,
    APPROVED integer,
    RESOLUTION_TEXT varchar,
    SUMMARY varchar,
    RESUME varchar,
    ISN_RESPRJ_PRIORITY bigint,
    RESPRJ_STATUS bigint,
    INS_DATE timestamp,
    INS_WHO bigint,
    UPD_DATE timestamp,
    WEIGHT bigint,
    CYCLE varchar,
    LEFT_REZOLUTION integer,
    NOTIFY_AUTHOR integer,
    CONTROL_DUTY_FLAG integer,
    ISN_REPEAT_RES bigint,
    CASCADE_EXTENSION integer,
    DELETED integer,
    PRIMARY KEY (ISN_RESOLUTION)
);

CREATE TABLE RESOLUTION_CARD (
    ISN_RESOLUTION bigint NOT NULL,
    DUE varchar NOT NULL,
    PRIMARY KEY (ISN_RESOLUTION, DUE)
);

CREATE TABLE RESOLUTION_CATEGORY_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PLAN_COUNT_FLAG integer,
    PLAN_DAY_COUNT integer,
    PLAN_DAY_TYPE integer,
    PLAN_PROTECTED integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE RESPRJ_PRIORITY_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE RESPRJ_STATUS_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE RUBRIC_CL (
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    DUE varchar NOT NULL,
    ISN_NODE bigint,
    IS_NODE integer,
    ISN_HIGH_NODE bigint,
    PARENT_DUE varchar,
    RUBRIC_CODE varchar,
    CODE varchar,
    FULLNAME varchar,
    PRIMARY KEY (DUE)
);

CREATE TABLE SECURITY_CL (
    WEIGHT bigint,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    SECURLEVEL bigint NOT NULL,
    GRIF_NAME varchar,
    EDS_FLAG integer,
    ENCRYPT_FLAG integer,
    SEC_INDEX varchar,
    CONFIDENTIONAL integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (SECURLEVEL)
);

CREATE TABLE SEND_PACKAGE (
    ISN_PACKAGE bigint NOT NULL,
    ISN_REESTR bigint,
    ORDER_NUM integer,
    ISN_CITIZEN bigint,
    DUE_ORGANIZ varchar,
    SEND_PERSON varchar,
    IMPOTANCE varchar,
    EMERGENCY varchar,
    ISN_DOPADDR bigint,
    BAR_CODE varchar,
    NOTE varchar,
    ISN_ADDRESS bigint,
    PRIMARY KEY (ISN_PACKAGE)
);

CREATE TABLE SEV_ASSOCIATION (
    OBJECT_ID varchar NOT NULL,
    OBJECT_NAME varchar NOT NULL,
    GLOBAL_ID varchar,
    OWNER_ID varchar,
    SENDER_ID varchar,
    PRIMARY KEY (OBJECT_ID, OBJECT_NAME)
);

CREATE TABLE SEV_CHANNEL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    EMAIL_PROFILE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE SEV_COLLISION (
    COLLISION_CODE bigint NOT NULL,
    REASON_NUM integer,
    COLLISION_NAME varchar,
    RESOLVE_TYPE integer,
    DEFAULT_RESOLVE_TYPE integer,
    ALLOWED_RESOLVE_TYPES varchar,
    PRIMARY KEY (COLLISION_CODE)
);

CREATE TABLE SEV_PARTICIPANT (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    DUE_ORGANIZ varchar,
    ISN_CHANNEL bigint,
    ADDRESS varchar,
    CRYPT integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE SEV_PARTICIPANT_RULE (
    ISN_PARTICIPANT bigint NOT NULL,
    ISN_RULE bigint NOT NULL,
    ORDERNUM integer,
    PRIMARY KEY (ISN_PARTICIPANT, ISN_RULE)
);

CREATE TABLE SEV_REPORT (
    ISN_REPORT bigint NOT NULL,
    ISN_DOC bigint,
    KIND_DOC integer,
    DUE_ORGANIZ varchar,
    ISN_REPORT_EVENT bigint,
    EVENT_DATE timestamp,
    ISN_RESOLUTION bigint,
    RETURN_ID varchar,
    ISN_CITIZEN bigint,
    PRIMARY KEY (ISN_REPORT)
);

CREATE TABLE SEV_REPORT_EVENT (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE SEV_RULE (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    RULE_KIND integer,
    DUE_DOCGROUP varchar,
    DUE_DEP varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE SEV_SUBSCRIBE (
    ISN_SUBSCRIBE bigint NOT NULL,
    ISN_DOC bigint,
    DUE_OWNER_ORGANIZ varchar,
    PARTICIPANT_ISN bigint,
    RETURN_ID varchar,
    EDMS_NAME varchar,
    EDMS_VERSION varchar,
    EDMS_UID varchar,
    DOC_UID varchar,
    DOC_VERSION_UID varchar,
    DOC_NUMBER varchar,
    DOC_DATE timestamp,
    DOC_GROUP varchar,
    DOC_GROUP_UID varchar,
    SUBSCRIPTIONS varchar,
    HASH varchar,
    TASKS_UIDS varchar,
    VISA_SIGN_UIDS varchar,
    PRIMARY KEY (ISN_SUBSCRIBE)
);

CREATE TABLE SEV_SYNC_REPORT (
    ISN_SEV_SYNC_REPORT bigint NOT NULL,
    ISN_PARTICIPANT bigint,
    FILE_SYNC_DATE timestamp,
    PRIMARY KEY (ISN_SEV_SYNC_REPORT)
);

CREATE TABLE SHABLON_DETAIL (
    ISN_SHABLON_DETAIL bigint NOT NULL,
    ISN_LCLASSIF bigint,
    DUE varchar,
    ELEMENT varchar,
    CONSTR_TYPE varchar,
    PRIMARY KEY (ISN_SHABLON_DETAIL)
);

CREATE TABLE SIGN_KIND_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    SIGN_TEXT varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE SRCH_AR_HIER (
    HIER_KIND integer NOT NULL,
    HIER_NAME varchar,
    HIER_USAGE varchar,
    PRIMARY KEY (HIER_KIND)
);

CREATE TABLE SRCH_CATEGORY (
    ISN_NODE bigint NOT NULL,
    ISN_HIGH_NODE bigint,
    LAYER integer,
    IS_NODE integer,
    WEIGHT bigint,
    DUE varchar,
    KIND integer,
    CLASSIF_NAME varchar,
    ISN_CRITERY bigint,
    PROTECTED integer,
    DELETED integer,
    PRIMARY KEY (ISN_NODE)
);

CREATE TABLE SRCH_CRITERY (
    ISN_CRITERY bigint NOT NULL,
    UOD varchar,
    UOD_PROP varchar,
    TREE_LABEL varchar,
    FORM_LABEL varchar,
    CRITERY_NAME varchar,
    KIND integer,
    PRIMARY KEY (ISN_CRITERY)
);

CREATE TABLE SRCH_GROUP (
    ISN_GROUP bigint NOT NULL,
    NAME varchar,
    WEIGHT bigint,
    ALLOWED_FOR_ALL integer,
    PROTECTED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_GROUP)
);

CREATE TABLE SRCH_GROUP_ITEM (
    ISN_GROUP bigint NOT NULL,
    ISN_REQUEST bigint NOT NULL,
    WEIGHT bigint,
    PRIMARY KEY (ISN_GROUP, ISN_REQUEST)
);

CREATE TABLE SRCH_REQUEST (
    ISN_REQUEST bigint NOT NULL,
    REQUEST_NAME varchar,
    SRCH_KIND_NAME varchar,
    PERSONAL integer,
    UTILITY_KIND integer,
    PROTECTED integer,
    CUSTOMIZATION integer,
    PARAMS varchar,
    AUTO_DISTRIBUTE integer,
    BASE_CONTROL varchar,
    PRIMARY KEY (ISN_REQUEST)
);

CREATE TABLE SRCH_REQ_DESC (
    ISN_REQUEST bigint NOT NULL,
    CRITERY_NAME varchar NOT NULL,
    VALUE varchar,
    DISP_VALUE varchar,
    RX_POS integer,
    RY_POS integer,
    R_HEIGHT integer,
    LX_POS integer,
    LY_POS integer,
    L_HEIGHT integer,
    L_WIDTH integer,
    TAB_ORDER integer,
    PRIMARY KEY (ISN_REQUEST, CRITERY_NAME)
);

CREATE TABLE SRCH_VIEW (
    ISN_VIEW bigint NOT NULL,
    SRCH_KIND_NAME varchar,
    VIEW_NAME varchar,
    PERSONAL integer,
    PROTECTED integer,
    CUSTOMIZATION integer,
    BASE_CONTROL varchar,
    SORT_DIRECTION integer,
    PARAMS varchar,
    ORDERBY varchar,
    PAGE_SIZE integer,
    AUTO_REFRESH integer,
    HEIGHT integer,
    AUTO_SAVE_SORT integer,
    PRIMARY KEY (ISN_VIEW)
);

CREATE TABLE SRCH_VIEW_DESC (
    ISN_VIEW_DESC bigint NOT NULL,
    ISN_VIEW bigint,
    ORDERNUM integer,
    ROW_NUM integer,
    COLUMN_NUM integer,
    LABEL varchar,
    BLOCK_ID varchar,
    PARAMS varchar,
    PRIMARY KEY (ISN_VIEW_DESC)
);

CREATE TABLE SSTU_DECISION_HISTORY (
    ISN_SSTU_DECISION_HISTORY bigint NOT NULL,
    ISN_DOC bigint,
    ISN_REF_RUBRIC bigint,
    REF_RUBRIC_VALUE varchar,
    BRIRARIA_SSTU_STATUS varchar,
    BRIRARIA_SSTU_ACTIONS integer,
    BRIRARIA_SSTU_NO_REPLY timestamp,
    BRIRARIA_SSTU_ITEM integer,
    BRIRARIA_SSTU_ORGANIZ varchar,
    BRIRARIA_SSTU_NEED_REPORT integer,
    BRIRARIA_SSTU_SEND_REPORT varchar,
    BRIRARIA_SSTU_BATCH varchar,
    BRIRARIA_SSTU_LINK varchar,
    TRANSFER varchar,
    DEPARTMENT_ID varchar,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    UPLOAD_SSTU_DATE timestamp,
    DOWNLOAD_SSTU_DATE timestamp,
    PRIMARY KEY (ISN_SSTU_DECISION_HISTORY)
);

CREATE TABLE STATUS_EXEC_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE STATUS_REPLY_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    INTERIM_ACCEPTED integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE STTEXT (
    ISN_STTEXT bigint NOT NULL,
    ISN_STTEXT_LIST bigint,
    CODE varchar,
    STTEXT varchar,
    WEIGHT bigint,
    PRIMARY KEY (ISN_STTEXT)
);

CREATE TABLE STTEXT_CONTROL (
    ISN_USER bigint NOT NULL,
    CONTROL_ID varchar NOT NULL,
    ISN_STTEXT_LIST bigint,
    PRIMARY KEY (ISN_USER, CONTROL_ID)
);

CREATE TABLE STTEXT_LIST (
    ISN_STTEXT_LIST bigint NOT NULL,
    ISN_USER bigint,
    LIST_NAME varchar,
    REF_ISN_STTEXT_LIST bigint,
    ALL_FLAG integer,
    WEIGHT bigint,
    PRIMARY KEY (ISN_STTEXT_LIST)
);

CREATE TABLE SYS_PARMS (
    ISN_USER_OWNER bigint NOT NULL,
    DBMS varchar,
    PRIMARY KEY (ISN_USER_OWNER)
);

CREATE TABLE TEMP_RC (
    ISN_TEMP_RC bigint NOT NULL,
    ISL_SID bigint,
    OPERATION_KEY varchar,
    EXPIRATION_DATE timestamp,
    INS_WHO bigint,
    INS_DATE timestamp,
    PRIMARY KEY (ISN_TEMP_RC)
);

CREATE TABLE UFOLDER (
    ISN_REF_UFOLDER bigint NOT NULL,
    ISN_HIGH_UFOLDER bigint,
    ISN_USER bigint,
    FOLDER_KIND integer,
    FOLDER_NAME varchar,
    COMMENTR varchar,
    QUANTITY integer,
    CREATE_DATE timestamp,
    EDIT_DATE timestamp,
    PRIMARY KEY (ISN_REF_UFOLDER)
);

CREATE TABLE UFOLDER_ACCESS (
    ISN_UFOLDER_ACCESS bigint NOT NULL,
    ISN_UFOLDER bigint,
    ISN_GRANTEE bigint,
    ISN_USER bigint,
    CAN_READ integer,
    CAN_UPDATE integer,
    CAN_DELETE integer,
    CAN_ADMIN integer,
    PRIMARY KEY (ISN_UFOLDER_ACCESS)
);
-- A stored access row carries its folder's owner (UFOLDER.ISN_USER) in ISN_USER.
CREATE FUNCTION ufolder_access_user() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    NEW.isn_user := (SELECT u.isn_user FROM ufolder u WHERE u.isn_ref_ufolder = NEW.isn_ufolder);
    RETURN NEW;
END $$;
CREATE TRIGGER ufolder_access_user BEFORE INSERT ON ufolder_access FOR EACH ROW EXECUTE FUNCTION ufolder_access_user();

CREATE TABLE USERCARD (
    ISN_LCLASSIF bigint NOT NULL,
    DUE varchar NOT NULL,
    HOME_CARD integer,
    FUNCLIST varchar,
    PRIMARY KEY (ISN_LCLASSIF, DUE)
);

CREATE TABLE USERDEP (
    ISN_LCLASSIF bigint NOT NULL,
    DUE varchar NOT NULL,
    FUNC_NUM integer NOT NULL,
    WEIGHT bigint,
    DEEP integer,
    ALLOWED integer,
    PRIMARY KEY (ISN_LCLASSIF, DUE, FUNC_NUM)
);

CREATE TABLE USERSECUR (
    SECURLEVEL bigint NOT NULL,
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    PRIMARY KEY (SECURLEVEL, ISN_LCLASSIF)
);

CREATE TABLE USER_AUDIT (
    ISN_EVENT bigint NOT NULL,
    ISN_USER bigint,
    ISN_WHO bigint,
    EVENT_DATE timestamp,
    DESCRIPTION varchar,
    PRIMARY KEY (ISN_EVENT)
);

CREATE TABLE USER_AUTH_EXTERNAL_ID (
    ISN_EXTERNAL_ID bigint NOT NULL,
    ISN_LCLASSIF bigint,
    EXTERNAL_TYPE varchar,
    EXTERNAL_ID varchar,
    PRIMARY KEY (ISN_EXTERNAL_ID)
);

CREATE TABLE USER_CABINET (
    ISN_CABINET bigint NOT NULL,
    ISN_LCLASSIF bigint NOT NULL,
    FOLDERS_AVAILABLE varchar,
    ORDER_WORK integer,
    HOME_CABINET integer,
    HIDE_INACCESSIBLE integer,
    HIDE_INACCESSIBLE_PRJ integer,
    IS_ASSISTANT integer,
    DEPARTMENT_DUE varchar,
    PRIMARY KEY (ISN_CABINET, ISN_LCLASSIF)
);

CREATE TABLE USER_CARD_DOCGROUP (
    ISN_LCLASSIF bigint NOT NULL,
    DUE_CARD varchar NOT NULL,
    DUE varchar NOT NULL,
    FUNC_NUM integer NOT NULL,
    ALLOWED integer,
    PRIMARY KEY (ISN_LCLASSIF, DUE_CARD, DUE, FUNC_NUM)
);

CREATE TABLE USER_CERTIFICATE (
    ISN_USER bigint NOT NULL,
    SIGN_CERT varchar,
    ENC_CERT varchar,
    SIGN_MAIL_CERT varchar,
    ENC_MAIL_CERT varchar,
    PRIMARY KEY (ISN_USER)
);

CREATE TABLE USER_CERT_PROFILE (
    ISN_CERT_PROFILE bigint NOT NULL,
    ISN_USER bigint,
    ID_CERTIFICATE varchar,
    PRIMARY KEY (ISN_CERT_PROFILE)
);

CREATE TABLE USER_CL (
    ISN_LCLASSIF bigint NOT NULL,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    DUE_DEP varchar,
    TECH_DUE_DEP varchar,
    ID_CERTIFICATE varchar,
    SURNAME_PATRON varchar,
    USERTYPE integer,
    ORACLE_ID varchar,
    AV_SYSTEMS varchar,
    ADM_SYSTEMS varchar,
    DELO_RIGHTS varchar,
    STREAM_SCAN_RIGHTS varchar,
    ARCHIVE_RIGTHS varchar,
    TECH_RIGHTS varchar,
    NOTE2 varchar,
    PASSWORD_DATE timestamp,
    IS_SECUR_ADM integer,
    IS_PASSWORD integer,
    LOGIN_ATTEMPTS integer,
    UNRESTRICTED_ACCESS integer,
    WEIGHT bigint,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE USER_DOCGROUP_ACCESS (
    ISN_LCLASSIF bigint NOT NULL,
    DUE varchar NOT NULL,
    ALLOWED integer,
    PRIMARY KEY (ISN_LCLASSIF, DUE)
);

CREATE TABLE USER_EDIT_ORG_TYPE (
    ISN_USER bigint NOT NULL,
    ISN_ORG_TYPE bigint NOT NULL,
    PRIMARY KEY (ISN_USER, ISN_ORG_TYPE)
);

CREATE TABLE USER_FILESECUR (
    SECURLEVEL bigint NOT NULL,
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    PRIMARY KEY (SECURLEVEL, ISN_LCLASSIF)
);

CREATE TABLE USER_HISTORY (
    ISN_LCLASSIF bigint NOT NULL,
    ISN_OBJ bigint NOT NULL,
    KIND_OBJ integer NOT NULL,
    OPERATION varchar NOT NULL,
    LAST_ACCESS_TIME timestamp,
    PRIMARY KEY (ISN_LCLASSIF, ISN_OBJ, KIND_OBJ, OPERATION)
);

CREATE TABLE USER_LISTS (
    ISN_LIST bigint NOT NULL,
    NAME varchar,
    ISN_LCLASSIF bigint,
    CLASSIF_ID integer,
    WEIGHT bigint,
    REF_ISN_LIST bigint,
    ALL_FLAG integer,
    LIST_KIND integer,
    CAN_EDIT integer,
    CAN_DELETE integer,
    PRIMARY KEY (ISN_LIST)
);

CREATE TABLE USER_ORGANIZ (
    ISN_LCLASSIF bigint NOT NULL,
    DUE varchar NOT NULL,
    FUNC_NUM integer NOT NULL,
    WEIGHT bigint,
    PRIMARY KEY (ISN_LCLASSIF, DUE, FUNC_NUM)
);

CREATE TABLE USER_PARMS (
    ISN_USER_OWNER bigint NOT NULL,
    PARM_NAME varchar NOT NULL,
    PARM_GROUP integer,
    PARM_VALUE varchar,
    PRIMARY KEY (ISN_USER_OWNER, PARM_NAME)
);

CREATE TABLE USER_REQUEST (
    ISN_USER bigint NOT NULL,
    ISN_REQUEST bigint NOT NULL,
    WEIGHT bigint,
    PARAMS varchar,
    SRCH_KIND_NAME varchar,
    PRIMARY KEY (ISN_USER, ISN_REQUEST)
);

CREATE TABLE USER_RIGHT_DOCGROUP (
    ISN_LCLASSIF bigint NOT NULL,
    FUNC_NUM integer NOT NULL,
    DUE varchar NOT NULL,
    ALLOWED integer,
    PRIMARY KEY (ISN_LCLASSIF, FUNC_NUM, DUE)
);

CREATE TABLE USER_SRCH_GROUP (
    ISN_USER bigint NOT NULL,
    ISN_GROUP bigint NOT NULL,
    PRIMARY KEY (ISN_USER, ISN_GROUP)
);

CREATE TABLE USER_TECH (
    ISN_LCLASSIF bigint NOT NULL,
    FUNC_NUM integer NOT NULL,
    DUE varchar NOT NULL,
    CLASSIF_ID integer,
    ALLOWED integer,
    PRIMARY KEY (ISN_LCLASSIF, FUNC_NUM, DUE)
);

CREATE TABLE USER_VIEW (
    ISN_USER bigint NOT NULL,
    ISN_VIEW bigint NOT NULL,
    WEIGHT bigint,
    SRCH_KIND_NAME varchar,
    PRIMARY KEY (ISN_USER, ISN_VIEW)
);

CREATE TABLE VISA_TYPE_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    IS_NODE integer,
    IS_FINAL integer,
    STATUS varchar,
    NOTE_REQUIRED integer,
    COLOR varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE WAPI_SESSION (
    ISL_SID bigint NOT NULL,
    SID varchar,
    UISN bigint,
    LOGIN_TIME timestamp,
    LAST_REQUEST_TIME timestamp,
    EXPIRATION_TIME timestamp,
    DB_SPID varchar,
    TOKEN varchar,
    PRIMARY KEY (ISL_SID)
);

CREATE TABLE WAPI_SESSION_STORE (
    ISL_SID bigint NOT NULL,
    VALUE_ID varchar NOT NULL,
    VALUE varchar,
    PRIMARY KEY (ISL_SID, VALUE_ID)
);

CREATE TABLE WF_INSTANCE (
    ISN_INSTANCE integer NOT NULL,
    ISN_SERVICE integer,
    INSTANCE_ID bytea,
    ISN_PROCESS_TYPE integer,
    KIND_OBJECT integer,
    OBJECT_ID varchar,
    STATE integer,
    MESSAGE varchar,
    REQUESTED_ACTION integer,
    DELETE_COMPLETED integer,
    PARAMS varchar,
    INS_WHO integer,
    PRIMARY KEY (ISN_INSTANCE)
);

CREATE TABLE WF_INSTANCE_STATE (
    STATE_ID bytea NOT NULL,
    ISN_INSTANCE integer,
    IS_SCOPE_STATE integer,
    STATUS integer,
    ERR_MESSAGE varchar,
    IS_BLOCKED integer,
    NEXT_TIMER timestamp,
    STATE_DATA bytea,
    PRIMARY KEY (STATE_ID)
);

CREATE TABLE WF_LIBRARY (
    ISN_LIBRARY integer NOT NULL,
    STRONG_NAME varchar,
    LIBRARY_CONTENTS bytea,
    STATE integer,
    PRIMARY KEY (ISN_LIBRARY)
);

CREATE TABLE WF_PROCESS_CONFIG (
    ISN_PROCESS_CONFIG integer NOT NULL,
    ISN_SERVICE integer,
    ISN_PROCESS_TYPE integer,
    KIND_OBJECT integer,
    CONTENTS varchar,
    MANUAL_START integer,
    PRIMARY KEY (ISN_PROCESS_CONFIG)
);

CREATE TABLE WF_PROCESS_TYPE (
    ISN_PROCESS_TYPE integer NOT NULL,
    ISN_LIBRARY integer,
    PROCESS_TYPE_NAME varchar,
    PROCESS_TYPE_DESCRIPTION varchar,
    DELETE_COMPLETED integer,
    INSTANCE_LIMIT_TYPE integer,
    KIND_OBJECT varchar,
    DELETED integer,
    NOTE varchar,
    META varchar,
    START_FORM varchar,
    PRIMARY KEY (ISN_PROCESS_TYPE)
);

CREATE TABLE WF_SERVICE (
    ISN_SERVICE integer NOT NULL,
    DISPLAY_NAME varchar,
    STATE integer,
    ENABLED integer,
    SERVICE_HOST varchar,
    SERVICE_PORT integer,
    PRIMARY KEY (ISN_SERVICE)
);

CREATE TABLE WF_SUBSCRIPTION (
    ISN_INSTANCE integer NOT NULL,
    SUBSCRIPTION_ID varchar NOT NULL,
    KIND_EVENT integer,
    KIND_OBJECT integer,
    OBJECT_ID varchar,
    DUE_DOCGROUP varchar,
    FLAG varchar,
    STATE integer,
    ISN_LAST_SENT_EVENT integer,
    PRIMARY KEY (ISN_INSTANCE, SUBSCRIPTION_ID)
);

CREATE TABLE WF_SUBSCRIPTION_EVENT (
    ISN_INSTANCE integer NOT NULL,
    SUBSCRIPTION_ID varchar NOT NULL,
    ISN_EVENT integer NOT NULL,
    KIND_EVENT integer,
    KIND_OBJECT integer,
    OBJECT_ID varchar,
    DUE_DOCGROUP varchar,
    FLAGS varchar,
    PRIMARY KEY (ISN_INSTANCE, SUBSCRIPTION_ID, ISN_EVENT)
);

-- Sequences of keys (ISN) named by the code.
CREATE SEQUENCE SEQ_ACQUAINTANCE START 1000;
CREATE SEQUENCE SEQ_BUF START 1000;
CREATE SEQUENCE SEQ_CLASSIF START 1000;
CREATE SEQUENCE SEQ_DOCPRJ_RC START 1000;
CREATE SEQUENCE SEQ_DOC_EXE START 1000;
CREATE SEQUENCE SEQ_DOC_SIGN START 1000;
CREATE SEQUENCE SEQ_DOC_WHO START 1000;
CREATE SEQUENCE SEQ_FORUM START 1000;
CREATE SEQUENCE SEQ_FORWARD START 1000;
CREATE SEQUENCE SEQ_JOURNAL START 1000;
CREATE SEQUENCE SEQ_PRJ_EXEC START 1000;
CREATE SEQUENCE SEQ_PRJ_REF_RUBRIC START 1000;
CREATE SEQUENCE SEQ_PRJ_REF_SEND START 1000;
CREATE SEQUENCE SEQ_PRJ_RETURN START 1000;
CREATE SEQUENCE SEQ_PRJ_VISA_SIGN START 1000;
CREATE SEQUENCE SEQ_REF_CORRESP START 1000;
CREATE SEQUENCE SEQ_REF_FILE START 1000;
CREATE SEQUENCE SEQ_REF_FILE_ACCESS START 1000;
CREATE SEQUENCE SEQ_REF_FILE_EDS START 1000;
CREATE SEQUENCE SEQ_REF_LETTER START 1000;
CREATE SEQUENCE SEQ_REF_LINK START 1000;
CREATE SEQUENCE SEQ_REF_RUBRIC START 1000;
CREATE SEQUENCE SEQ_REF_SEND START 1000;
CREATE SEQUENCE SEQ_REF_SOISP START 1000;
CREATE SEQUENCE SEQ_REF_VISA START 1000;
CREATE SEQUENCE SEQ_RESOLUTION START 1000;
CREATE SEQUENCE SEQ_USER_CL START 1000;

-- The system parameters (one row, owner -99), the owner of the database and the built-in
-- administrator (user 0).
INSERT INTO SYS_PARMS (ISN_USER_OWNER, DBMS) VALUES (-99, 'POSTGRESQL');
INSERT INTO DELO_OWNER (ISN_DELO_OWNER) VALUES (1);
INSERT INTO USER_CL (ISN_LCLASSIF, CLASSIF_NAME, SURNAME_PATRON, PROTECTED, DELETED, USERTYPE, IS_PASSWORD, WEIGHT, ORACLE_ID,
        DELO_RIGHTS, TECH_RIGHTS, AV_SYSTEMS, IS_SECUR_ADM)
    VALUES (0, 'ADMIN', 'Администратор', 1, 0, 3, 0, 0, 'ADMIN', repeat('1', 52), repeat('1', 61), repeat('1', 58), 1);

-- The events of SEV reports the code names (1 starts a delivery chain, 2 its delivery, 101 and 102
-- are those of a resolution) and the collisions of SEV messages with their ways of resolving
-- (1 refuse the registration, 2 register the message, 3 go on registering, 4 link to a document not
-- registered, 5 allow editing).
INSERT INTO SEV_REPORT_EVENT (ISN_LCLASSIF, WEIGHT, CLASSIF_NAME, PROTECTED, DELETED) VALUES
    (1, 1, 'Документ отправлен', 1, 0),
    (2, 2, 'Документ доставлен', 1, 0),
    (101, 101, 'Резолюция получена', 1, 0),
    (102, 102, 'Резолюция исполнена', 1, 0);
INSERT INTO SEV_COLLISION (COLLISION_CODE, REASON_NUM, COLLISION_NAME, RESOLVE_TYPE, DEFAULT_RESOLVE_TYPE, ALLOWED_RESOLVE_TYPES) VALUES
    (1, 1, 'Документ уже зарегистрирован', 1, 1, '1,2,3'),
    (2, 2, 'Не найден документ, на который ссылается сообщение', 4, 4, '1,4'),
    (3, 3, 'Сообщение изменяет зарегистрированный документ', 5, 5, '1,5');

-- The security level of a card that none is given (DOC_RC_Helper takes the first one in use).
INSERT INTO SECURITY_CL (SECURLEVEL, GRIF_NAME, WEIGHT, PROTECTED, DELETED, EDS_FLAG, ENCRYPT_FLAG, CONFIDENTIONAL) VALUES (1, 'Общий', 1, 1, 0, 0, 0, 0);

-- misc: dossier numbers, system object kinds

-- Dossier numbers of a numbering department (BASE_ID is its ISN_NODE) and year: the row with
-- FLAG_MAX = 1 holds the last number given; rows with FLAG_MAX = 0 are numbers given back, used
-- again first.
CREATE FUNCTION reserve_dos_num(a_due_dep varchar, a_year integer, a_session varchar) RETURNS integer AS $$
DECLARE
    v_base varchar;
    v_num integer;
BEGIN
    SELECT CAST(ISN_NODE AS varchar) INTO v_base FROM DEPARTMENT WHERE DUE = a_due_dep;
    IF v_base IS NULL THEN
        RAISE EXCEPTION 'Не найдено подразделение %.', a_due_dep;
    END IF;
    PERFORM pg_advisory_xact_lock(hashtext('DOS_NUMCREATION:' || v_base || ':' || a_year));
    SELECT MIN(CURRENT_NUMBER) INTO v_num FROM DOS_NUMCREATION
        WHERE BASE_ID = v_base AND YEAR_NUMBER = a_year AND COALESCE(FLAG_MAX, 0) = 0;
    IF v_num IS NOT NULL THEN
        DELETE FROM DOS_NUMCREATION
            WHERE BASE_ID = v_base AND YEAR_NUMBER = a_year AND CURRENT_NUMBER = v_num AND COALESCE(FLAG_MAX, 0) = 0;
        RETURN v_num;
    END IF;
    UPDATE DOS_NUMCREATION SET CURRENT_NUMBER = CURRENT_NUMBER + 1, USER_ID = a_session, LOCK_TIME = now()
        WHERE BASE_ID = v_base AND YEAR_NUMBER = a_year AND FLAG_MAX = 1
        RETURNING CURRENT_NUMBER INTO v_num;
    IF v_num IS NULL THEN
        v_num := 1;
        INSERT INTO DOS_NUMCREATION (BASE_ID, YEAR_NUMBER, CURRENT_NUMBER, FLAG_MAX, USER_ID, LOCK_TIME)
            VALUES (v_base, a_year, 1, 1, a_session, now());
    END IF;
    RETURN v_num;
END $$ LANGUAGE plpgsql;

-- Gives a dossier number back: the last number lowers the counter (and takes back the numbers
-- given back just below it), an earlier one is kept for the next reservation.
CREATE FUNCTION return_dos_num(a_due_dep varchar, a_year integer, a_num integer) RETURNS void AS $$
DECLARE
    v_base varchar;
    v_max integer;
BEGIN
    SELECT CAST(ISN_NODE AS varchar) INTO v_base FROM DEPARTMENT WHERE DUE = a_due_dep;
    IF v_base IS NULL OR a_num IS NULL OR a_num <= 0 THEN
        RETURN;
    END IF;
    PERFORM pg_advisory_xact_lock(hashtext('DOS_NUMCREATION:' || v_base || ':' || a_year));
    SELECT CURRENT_NUMBER INTO v_max FROM DOS_NUMCREATION
        WHERE BASE_ID = v_base AND YEAR_NUMBER = a_year AND FLAG_MAX = 1;
    IF v_max IS NULL OR a_num > v_max THEN
        RETURN;
    END IF;
    IF a_num < v_max THEN
        INSERT INTO DOS_NUMCREATION (BASE_ID, YEAR_NUMBER, CURRENT_NUMBER, FLAG_MAX)
            VALUES (v_base, a_year, a_num, 0) ON CONFLICT DO NOTHING;
        RETURN;
    END IF;
    DELETE FROM DOS_NUMCREATION WHERE BASE_ID = v_base AND YEAR_NUMBER = a_year AND FLAG_MAX = 1;
    v_max := v_max - 1;
    WHILE v_max > 0 AND EXISTS (SELECT 1 FROM DOS_NUMCREATION
            WHERE BASE_ID = v_base AND YEAR_NUMBER = a_year AND CURRENT_NUMBER = v_max) LOOP
        DELETE FROM DOS_NUMCREATION WHERE BASE_ID = v_base AND YEAR_NUMBER = a_year AND CURRENT_NUMBER = v_max;
        v_max := v_max - 1;
    END LOOP;
    IF v_max > 0 THEN
        INSERT INTO DOS_NUMCREATION (BASE_ID, YEAR_NUMBER, CURRENT_NUMBER, FLAG_MAX) VALUES (v_base, a_year, v_max, 1);
    END IF;
END $$ LANGUAGE plpgsql;


-- Rows of a dossier's contents get their key from the database when the save gives none.
CREATE SEQUENCE SEQ_DOS_DOC START 1000;
ALTER TABLE DOS_DOC ALTER COLUMN ISN_DOS_DOC SET DEFAULT nextval('seq_dos_doc');

-- documents (registration cards, numbering, file storage)
-- Contents of files kept in the database (storage group 0).
CREATE TABLE FILE_CONTENTS (
    ID varchar NOT NULL,
    CONTENTS bytea,
    PRIMARY KEY (ID)
);
-- A stored card names its card index by ISN (ISN_CARD_REG, the department's ISN_NODE) as by DUE (DUE_CARD_REG).
CREATE FUNCTION doc_rc_card_reg() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    NEW.isn_card_reg := (SELECT d.isn_node FROM department d WHERE d.due = NEW.due_card_reg);
    RETURN NEW;
END $$;
CREATE TRIGGER doc_rc_card_reg BEFORE INSERT OR UPDATE ON doc_rc FOR EACH ROW EXECUTE FUNCTION doc_rc_card_reg();

-- Event feed, audit protocol and custom storage (wapi)
-- The kinds of objects (EVNT_FEED.KIND_OBJECT) and the entities they are; KEY_COLUMN names the
-- key the feed reports as OBJECT_ID ("ISN#<n>" for a number, the text otherwise). A table of an
-- object with a key column gets a trigger that writes its changes into the feed.
CREATE TABLE BRIRARIA_OBJECTS (
    ISN_BRIRARIA_OBJECTS integer NOT NULL,
    NAME varchar NOT NULL,
    KEY_COLUMN varchar,
    PRIMARY KEY (ISN_BRIRARIA_OBJECTS)
);
-- Kinds that are no table: the codes of t_BrirariaObjects (Case, CaseGroup and Preview share rows).
INSERT INTO BRIRARIA_OBJECTS (ISN_BRIRARIA_OBJECTS, NAME, KEY_COLUMN) VALUES (4, 'PersonEmployee', NULL);
INSERT INTO BRIRARIA_OBJECTS (ISN_BRIRARIA_OBJECTS, NAME, KEY_COLUMN) VALUES
    (1, 'DOC_RC', 'ISN_DOC'), (7, 'PRJ_RC', 'ISN_PRJ'), (104, 'DEPARTMENT', 'DUE'),
    (105, 'DOCGROUP_CL', 'DUE'), (106, 'ORGANIZ_CL', 'DUE'), (107, 'RUBRIC_CL', 'DUE'),
    (109, 'CITIZEN', 'ISN_CITIZEN'), (111, 'SECURITY_CL', 'SECURLEVEL'),
    (112, 'DELIVERY_CL', 'ISN_LCLASSIF'), (114, 'RESOLUTION', 'ISN_RESOLUTION'),
    (117, 'REPLY', 'ISN_REPLY'), (119, 'NOMENKL_CL', 'ISN_LCLASSIF'), (123, 'LINK_CL', 'ISN_LCLASSIF'),
    (124, 'REESTRTYPE_CL', 'ISN_LCLASSIF'), (125, 'USER_CL', 'ISN_LCLASSIF'),
    (128, 'REF_FILE', 'ISN_REF_FILE'), (333, 'REGION_CL', 'DUE'), (349, 'ADDR_CATEGORY_CL', 'ISN_LCLASSIF'),
    (486, 'ORG_TYPE_CL', 'ISN_LCLASSIF'), (487, 'CITSTATUS_CL', 'DUE'), (520, 'DELO_OWNER', 'ISN_DELO_OWNER'),
    (583, 'REF_FILE_EDS', 'ISN_REF_FILE_EDS'), (595, 'PRJ_VISA_SIGN', 'ISN_PRJ_VISA_SIGN'),
    (598, 'VISA_TYPE_CL', 'ISN_LCLASSIF'), (616, 'RESOLUTION_CATEGORY_CL', 'ISN_LCLASSIF'),
    (622, 'SIGN_KIND_CL', 'ISN_LCLASSIF'), (623, 'STATUS_EXEC_CL', 'ISN_LCLASSIF'),
    (624, 'STATUS_REPLY_CL', 'ISN_LCLASSIF'), (643, 'CALENDAR_CL', 'ISN_CALENDAR'),
    (668, 'FORMAT_CL', 'ISN_LCLASSIF'), (682, 'SEV_ASSOCIATION', NULL), (702, 'BUF_MESSAGE', 'ISN_MESSAGE'),
    (704, 'BUF_FOLDER', 'ISN_FOLDER'), (710, 'RESPRJ_PRIORITY_CL', 'ISN_LCLASSIF'),
    (711, 'RESPRJ_STATUS_CL', 'ISN_LCLASSIF'), (722, 'EDS_CATEGORY_CL', 'ISN_LCLASSIF'),
    (746, 'SYSTEM_EVNT', NULL), (763, 'FILE_TYPE_CL', 'ISN_LCLASSIF'), (774, 'DOCVID_CL', 'ISN_LCLASSIF'),
    (786, 'FILE_CATEGORY_CL', 'ISN_LCLASSIF'), (796, 'ADDRESS_VID_CL', 'ISN_LCLASSIF'),
    (797, 'PRJ_STAGE_CL', 'ISN_LCLASSIF'), (799, 'MEDO_NODE_CL', 'ISN_LCLASSIF'),
    (900, 'AC_DOCAPTYPE_USLOVIE_OPS', NULL);

CREATE SEQUENCE SEQ_EVNT_FEED START 1;

-- A change of a row of an object's table: Create for an insert, Change for an update or a delete.
CREATE FUNCTION evnt_feed_row_changed() RETURNS trigger LANGUAGE plpgsql AS $$
DECLARE
    r jsonb;
    k text;
BEGIN
    IF TG_OP = 'DELETE' THEN r := to_jsonb(OLD); ELSE r := to_jsonb(NEW); END IF;
    k := lower(TG_ARGV[1]);
    INSERT INTO EVNT_FEED (ISL_EVENT, KIND_EVENT, KIND_OBJECT, OBJECT_ID, DUE_DOCGROUP, TIME_STAMP)
    VALUES (nextval('seq_evnt_feed'), CASE WHEN TG_OP = 'INSERT' THEN 1 ELSE 2 END,
        CAST(TG_ARGV[0] AS integer),
        CASE WHEN jsonb_typeof(r -> k) = 'number' THEN 'ISN#' || (r ->> k) ELSE r ->> k END,
        r ->> 'due_docgroup', localtimestamp);
    RETURN NULL;
END $$;

DO $$
DECLARE
    o record;
BEGIN
    FOR o IN SELECT ISN_BRIRARIA_OBJECTS, NAME, KEY_COLUMN FROM BRIRARIA_OBJECTS
             WHERE KEY_COLUMN IS NOT NULL AND to_regclass(lower(NAME)) IS NOT NULL LOOP
        EXECUTE format('CREATE TRIGGER %I AFTER INSERT OR UPDATE OR DELETE ON %I FOR EACH ROW EXECUTE FUNCTION evnt_feed_row_changed(%L, %L)',
            'evnt_feed_' || lower(o.NAME), lower(o.NAME), o.ISN_BRIRARIA_OBJECTS, o.KEY_COLUMN);
    END LOOP;
END $$;

-- An event added by the application (add_evnt_queue_item): the object is named by its entity.
CREATE FUNCTION add_evnt_queue_item(aKindEvent integer, aObjectName varchar, aObjectId varchar,
        aDueDocgroup varchar, aFlags varchar) RETURNS bigint LANGUAGE plpgsql AS $$
DECLARE
    kind integer;
    isl bigint;
BEGIN
    SELECT ISN_BRIRARIA_OBJECTS INTO kind FROM BRIRARIA_OBJECTS WHERE upper(NAME) = upper(aObjectName);
    IF kind IS NULL THEN
        RAISE EXCEPTION 'Неизвестный вид объекта события: %', aObjectName;
    END IF;
    isl := nextval('seq_evnt_feed');
    INSERT INTO EVNT_FEED (ISL_EVENT, KIND_EVENT, KIND_OBJECT, OBJECT_ID, DUE_DOCGROUP, FLAGS, TIME_STAMP)
    VALUES (isl, aKindEvent, kind, aObjectId, NULLIF(aDueDocgroup, ''), aFlags, localtimestamp);
    RETURN isl;
END $$;

-- The records of the protocol (PROT), written by WRITE_PROT.
ALTER TABLE PROT ADD COLUMN TABLE_ID varchar, ADD COLUMN OPER_ID varchar, ADD COLUMN SUBOPER_ID varchar,
    ADD COLUMN OPER_DESCRIBE varchar, ADD COLUMN REF_ISN bigint, ADD COLUMN TIME_STAMP timestamp,
    ADD COLUMN USER_ISN bigint, ADD COLUMN OPER_COMMENT varchar, ADD COLUMN ISN_PROT_INFO bigint;

-- named commands (SEV reports, buffer messages)
-- A SEV report keeps the text of its event; its row gets its key from the database when the
-- save gives none (ADD_SEV_REPORT adds it so).
ALTER TABLE SEV_REPORT ADD COLUMN INFO varchar;
CREATE SEQUENCE SEQ_SEV_REPORT START 1000;
ALTER TABLE SEV_REPORT ALTER COLUMN ISN_REPORT SET DEFAULT nextval('seq_sev_report');
-- The address part of a buffer message's extra fields (VP_*), written by
-- BUF_MESSAGE_FIELDS_Entity_for_SF_Part beside its BUF_MESSAGE_FIELDS row.
CREATE TABLE BUF_MESSAGE_FIELDS_SF (
    ISN_MESSAGE bigint NOT NULL REFERENCES BUF_MESSAGE_FIELDS (ISN_MESSAGE) ON DELETE CASCADE,
    VP_CABINET varchar,
    VP_KIND varchar,
    VP_CITY varchar,
    VP_ADDRESS varchar,
    PRIMARY KEY (ISN_MESSAGE)
);

-- users
-- The stored password hash of a user (PasswordHashHelper.NewDbHash through SetUserPwdHash).
ALTER TABLE USER_CL ADD COLUMN PWD_HASH varchar;
CREATE SEQUENCE IF NOT EXISTS SEQ_EVNT_FEED START 1000;

-- An object changed: an event of the feed (EVNT_FEED), OBJECT_ID "ISN#<key>", the table in DATA_S1.
CREATE OR REPLACE FUNCTION feed_object_changed(p_kind integer, p_isn bigint, p_table varchar) RETURNS bigint AS $$
DECLARE
    v_event bigint := nextval('SEQ_EVNT_FEED');
BEGIN
    INSERT INTO EVNT_FEED (ISL_EVENT, KIND_OBJECT, OBJECT_ID, FLAGS, TIME_STAMP, DATA_S1)
    VALUES (v_event, p_kind, 'ISN#' || p_isn, 'U', now(), p_table);
    RETURN v_event;
END;
$$ LANGUAGE plpgsql;

-- Copies the parameters of a template user to a user: those of p_from, then the user
-- parameters of p_default (-99; its system parameters, group -99, stay) that p_from lacks.
-- Mode 2 replaces the target's parameters; another mode adds only the missing ones.
CREATE OR REPLACE FUNCTION copyuserparm(p_from bigint, p_default bigint, p_to bigint, p_mode integer) RETURNS integer AS $$
DECLARE
    v_count integer;
BEGIN
    IF p_mode = 2 THEN
        DELETE FROM USER_PARMS WHERE ISN_USER_OWNER = p_to;
    END IF;
    INSERT INTO USER_PARMS (ISN_USER_OWNER, PARM_NAME, PARM_GROUP, PARM_VALUE)
    SELECT p_to, s.PARM_NAME, s.PARM_GROUP, s.PARM_VALUE
    FROM (SELECT DISTINCT ON (PARM_NAME) PARM_NAME, PARM_GROUP, PARM_VALUE
          FROM USER_PARMS
          WHERE ISN_USER_OWNER = p_from OR (ISN_USER_OWNER = p_default AND COALESCE(PARM_GROUP, 0) <> -99)
          ORDER BY PARM_NAME, CASE WHEN ISN_USER_OWNER = p_from THEN 0 ELSE 1 END) s
    WHERE NOT EXISTS (SELECT 1 FROM USER_PARMS t WHERE t.ISN_USER_OWNER = p_to AND t.PARM_NAME = s.PARM_NAME);
    GET DIAGNOSTICS v_count = ROW_COUNT;
    RETURN v_count;
END;
$$ LANGUAGE plpgsql;

-- Hands the visas (p_kind 2) or signatures (p_kind 1) of a project from one official to another;
-- when the other one is in the list already (p_type_visa 1), the first one's rows are dropped.
CREATE OR REPLACE FUNCTION change_dl_prj_vs(p_isn_prj bigint, p_from varchar, p_to varchar, p_type_visa integer, p_kind integer) RETURNS integer AS $$
DECLARE
    v_count integer;
BEGIN
    IF p_type_visa = 1 THEN
        DELETE FROM PRJ_VISA_SIGN WHERE ISN_PRJ = p_isn_prj AND DUE_PERSON = p_from AND KIND = p_kind;
    ELSE
        UPDATE PRJ_VISA_SIGN SET DUE_PERSON = p_to WHERE ISN_PRJ = p_isn_prj AND DUE_PERSON = p_from AND KIND = p_kind;
    END IF;
    GET DIAGNOSTICS v_count = ROW_COUNT;
    RETURN v_count;
END;
$$ LANGUAGE plpgsql;

-- System parameters the users' rules read (owner and group -99).
INSERT INTO USER_PARMS (ISN_USER_OWNER, PARM_NAME, PARM_GROUP, PARM_VALUE) VALUES
    (-99, 'SUPPORTED_USER_TYPES', -99, '3,4'),
    (-99, 'CHANGE_PASS', -99, 'NO'),
    (-99, 'TECH_ADMIN_TYPE', -99, '0')
ON CONFLICT DO NOTHING;

-- classif: classifier saves (flat and tree), their named commands and the rows they start from.

-- The key column of a classifier table: ISN_NODE for a tree, ISN_LCLASSIF for a flat one (when it
-- is in the primary key, not an owner's column as in USER_LISTS), else the table's primary key.
CREATE FUNCTION classif_key_column(a_table text) RETURNS text LANGUAGE sql STABLE AS $$
    SELECT COALESCE(
        (SELECT c.column_name::text FROM information_schema.columns c
          WHERE c.table_schema = current_schema() AND c.table_name = lower(a_table)
            AND (c.column_name = 'isn_node' OR c.column_name = 'isn_lclassif' AND EXISTS (SELECT 1 FROM pg_index i
                 JOIN pg_attribute a ON a.attrelid = i.indrelid AND a.attnum = ANY (i.indkey)
                WHERE i.indrelid = to_regclass(lower(a_table)) AND i.indisprimary AND a.attname = 'isn_lclassif'))
          ORDER BY c.column_name DESC LIMIT 1),
        (SELECT a.attname::text FROM pg_index i
           JOIN pg_attribute a ON a.attrelid = i.indrelid AND a.attnum = ANY (i.indkey)
          WHERE i.indrelid = to_regclass(lower(a_table)) AND i.indisprimary LIMIT 1))
$$;

CREATE FUNCTION classif_has_column(a_table text, a_column text) RETURNS boolean LANGUAGE sql STABLE AS $$
    SELECT EXISTS (SELECT 1 FROM information_schema.columns c
                    WHERE c.table_schema = current_schema() AND c.table_name = lower(a_table)
                      AND c.column_name = lower(a_column))
$$;

-- Deletes a classifier entry with its own rows (a tree entry with its subtree, a cabinet with its
-- folders (refused while an official or a user's rights name it), an organisation with its
-- contacts, addresses and bank details, a document group with its default values and file limits,
-- a list with its items, a citizen with its addresses, statuses, e-mails and extra attributes). A
-- contact still named by a department is only marked deleted ("del_logic"). DEPARTMENT_LIST with a DUE takes an official out of its cabinet.
CREATE FUNCTION delete_classif(a_table text, a_isn text, a_direct text)
    RETURNS TABLE (aanswer text, atext text) LANGUAGE plpgsql AS $$
DECLARE
    k text;
    v_due text;
    t text := lower(a_table);
BEGIN
    IF t = 'department_list' THEN
        UPDATE department SET isn_cabinet = NULL, order_num = NULL WHERE due = a_isn;
        RETURN QUERY SELECT 'del_pfysic'::text, NULL::text;
        RETURN;
    END IF;
    k := classif_key_column(t);
    IF k IS NULL THEN
        RETURN QUERY SELECT 'del_abort'::text, ('Справочник ' || a_table || ' не найден.')::text;
        RETURN;
    END IF;
    IF t = 'contact' AND EXISTS (SELECT 1 FROM department d WHERE d.isn_contact = a_isn::bigint) THEN
        UPDATE contact SET deleted = 1 WHERE isn_contact = a_isn::bigint;
        RETURN QUERY SELECT 'del_logic'::text, 'Контакт используется в справочнике подразделений.'::text;
        RETURN;
    END IF;
    IF k = 'isn_node' THEN
        EXECUTE format('SELECT due FROM %I WHERE isn_node = $1', t) INTO v_due USING a_isn::bigint;
        IF v_due IS NULL THEN
            RETURN QUERY SELECT 'del_abort'::text, 'Запись не найдена.'::text;
            RETURN;
        END IF;
        IF t = 'organiz_cl' THEN
            DELETE FROM contact WHERE isn_organiz IN (SELECT o.isn_node FROM organiz_cl o WHERE o.due LIKE v_due || '%');
            DELETE FROM address WHERE kind_owner = 106 AND due_organiz LIKE v_due || '%';
            DELETE FROM bank_recvisit WHERE due LIKE v_due || '%';
            DELETE FROM ar_organiz_value WHERE due LIKE v_due || '%';
        ELSIF t = 'docgroup_cl' THEN
            DELETE FROM doc_default_value WHERE due LIKE v_due || '%';
            DELETE FROM dg_file_constraint WHERE due LIKE v_due || '%';
        END IF;
        EXECUTE format('DELETE FROM %I WHERE due LIKE $1', t) USING v_due || '%';
    ELSE
        IF t = 'cabinet' THEN
            IF EXISTS (SELECT 1 FROM department WHERE isn_cabinet = a_isn::bigint)
               OR EXISTS (SELECT 1 FROM user_cabinet WHERE isn_cabinet = a_isn::bigint) THEN
                RETURN QUERY SELECT 'del_abort'::text, 'Кабинет используется.'::text;
                RETURN;
            END IF;
            DELETE FROM folder WHERE isn_cabinet = a_isn::bigint;
        ELSIF t = 'user_lists' THEN
            DELETE FROM list_items WHERE isn_list = a_isn::bigint;
        ELSIF t = 'citizen' THEN
            DELETE FROM address WHERE kind_owner = 109 AND isn_owner = a_isn::bigint;
            DELETE FROM citizen_status WHERE isn_citizen = a_isn::bigint;
            DELETE FROM citizen_email WHERE isn_citizen = a_isn::bigint;
            DELETE FROM ar_citizen_value WHERE isn_citizen = a_isn::bigint;
        END IF;
        EXECUTE format('DELETE FROM %I WHERE %I::text = $1', t, k) USING a_isn;
    END IF;
    RETURN QUERY SELECT 'del_pfysic'::text, NULL::text;
END $$;

-- Points column a_cn of table a_tn from a_old to a_new. Where the column is in the table's key, a
-- row of a_old that would repeat a row of a_new under that key goes: the kept entry keeps its own.
CREATE FUNCTION classif_move_ref(a_tn text, a_cn text, a_new text, a_old text) RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    pk text[];
    cond text;
    typ text;
BEGIN
    SELECT array_agg(a.attname::text) INTO pk FROM pg_index i
      JOIN pg_attribute a ON a.attrelid = i.indrelid AND a.attnum = ANY (i.indkey)
     WHERE i.indrelid = to_regclass(a_tn) AND i.indisprimary;
    IF a_cn = ANY (pk) THEN
        SELECT COALESCE(string_agg(format(' AND n.%I = o.%I', c, c), ''), '') INTO cond FROM unnest(pk) c WHERE c <> a_cn;
        EXECUTE format('DELETE FROM %I o WHERE o.%I::text = $2 AND EXISTS (SELECT 1 FROM %I n WHERE n.%I::text = $1%s)',
                       a_tn, a_cn, a_tn, a_cn, cond) USING a_new, a_old;
    END IF;
    SELECT format_type(a.atttypid, a.atttypmod) INTO typ FROM pg_attribute a WHERE a.attrelid = to_regclass(a_tn) AND a.attname = a_cn;
    EXECUTE format('UPDATE %I SET %I = $1::%s WHERE %I::text = $2', a_tn, a_cn, typ, a_cn) USING a_new, a_old;
END $$;

-- Joins entry a_isn (tree: a_due) into a_new_isn (a_new_due): the references of other tables that
-- name the entry by its ISN (a classifier X_CL: by ISN_X) move to the kept entry; for a tree its
-- children and the columns holding its DUE (DUE_X, DUE_..._X) follow, and a joined organisation's
-- contacts (after the kept one's), addresses, bank details and extra values pass to the kept one.
-- Then the joined entry is deleted with what is left of its own rows.
CREATE FUNCTION join_classif(a_table text, a_new_due text, a_due text, a_new_isn text, a_isn text)
    RETURNS TABLE (lanswer text, atext text) LANGUAGE plpgsql AS $$
DECLARE
    k text;
    t text := lower(a_table);
    b text := regexp_replace(lower(a_table), '_cl$', '');
    r record;
    n integer;
BEGIN
    k := classif_key_column(t);
    IF k IS NULL THEN
        RETURN QUERY SELECT 'join_abort'::text, ('Справочник ' || a_table || ' не найден.')::text;
        RETURN;
    END IF;
    IF k = 'isn_node' THEN
        IF COALESCE(a_due, '') = '' OR COALESCE(a_new_due, '') = '' THEN
            RETURN QUERY SELECT 'join_abort'::text, 'Не задан DUE объединяемых записей.'::text;
            RETURN;
        END IF;
        EXECUTE format('UPDATE %I SET due = $1 || substr(due, length($2) + 1), parent_due = $1 || substr(parent_due, length($2) + 1) WHERE due LIKE $2 || ''%%'' AND due <> $2', t)
            USING a_new_due, a_due;
        EXECUTE format('UPDATE %I SET isn_high_node = $1 WHERE isn_high_node = $2', t) USING a_new_isn::bigint, a_isn::bigint;
        FOR r IN SELECT c.table_name::text AS tn, c.column_name::text AS cn FROM information_schema.columns c
                  WHERE c.table_schema = current_schema() AND c.table_name <> t AND c.data_type = 'character varying'
                    AND (c.column_name ~ ('^due_(.+_)?' || b || '$')
                         OR t = 'organiz_cl' AND c.column_name = 'due' AND c.table_name IN ('contact', 'bank_recvisit', 'ar_organiz_value')) LOOP
            PERFORM classif_move_ref(r.tn, r.cn, a_new_due, a_due);
            EXECUTE format('UPDATE %I SET %I = $1 || substr(%I, length($2) + 1) WHERE %I LIKE $2 || ''%%''', r.tn, r.cn, r.cn, r.cn)
                USING a_new_due, a_due;
        END LOOP;
        IF t = 'organiz_cl' THEN
            SELECT COALESCE(max(ordernum) + 1, 0) INTO n FROM contact WHERE isn_organiz = a_new_isn::bigint;
            UPDATE contact SET ordernum = COALESCE(ordernum, 0) + n WHERE isn_organiz = a_isn::bigint;
            PERFORM classif_move_ref('ar_organiz_value', 'isn_node', a_new_isn, a_isn);
        END IF;
    ELSIF t = 'citizen' THEN
        UPDATE address SET isn_owner = a_new_isn::bigint WHERE kind_owner = 109 AND isn_owner = a_isn::bigint;
    END IF;
    FOR r IN SELECT c.table_name::text AS tn, c.column_name::text AS cn FROM information_schema.columns c
              WHERE c.table_schema = current_schema() AND c.table_name <> t AND c.data_type = 'bigint'
                AND c.column_name = CASE WHEN k IN ('isn_lclassif', 'isn_node') THEN 'isn_' || b ELSE k END LOOP
        PERFORM classif_move_ref(r.tn, r.cn, a_new_isn, a_isn);
    END LOOP;
    PERFORM * FROM delete_classif(t, a_isn, NULL);
    RETURN QUERY SELECT 'join_ok'::text, NULL::text;
END $$;

-- The weight of one entry (by its key column) and the shift of the weights from a_from on.
CREATE FUNCTION classif_weight_modified(a_table text, a_key text, a_val text, a_weight bigint) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
    EXECUTE format('UPDATE %I SET weight = $1 WHERE %I::text = $2', lower(a_table), lower(a_key)) USING a_weight, a_val;
    GET DIAGNOSTICS n = ROW_COUNT;
    RETURN n;
END $$;

CREATE FUNCTION classif_weight_shift(a_table text, a_from bigint, a_shift bigint, a_tree boolean, a_high bigint) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
    IF a_tree THEN
        EXECUTE format('UPDATE %I SET weight = weight + $1 WHERE weight >= $2 AND isn_high_node IS NOT DISTINCT FROM $3', lower(a_table)) USING a_shift, a_from, a_high;
    ELSE
        EXECUTE format('UPDATE %I SET weight = weight + $1 WHERE weight >= $2', lower(a_table)) USING a_shift, a_from;
    END IF;
    GET DIAGNOSTICS n = ROW_COUNT;
    RETURN n;
END $$;

-- The entry with the least (a_max false) or greatest weight of a flat classifier, or of the
-- children of a_high_due in a tree; deleted entries count only when a_deleted is 1.
CREATE FUNCTION classif_edge_weight(a_table text, a_max boolean, a_deleted bigint)
    RETURNS TABLE (isn_lclassif bigint, weight bigint) LANGUAGE plpgsql AS $$
DECLARE
    k text := classif_key_column(a_table);
    cond text := CASE WHEN classif_has_column(a_table, 'deleted') THEN ' AND ($1 = 1 OR COALESCE(deleted, 0) = 0)' ELSE '' END;
BEGIN
    RETURN QUERY EXECUTE format('SELECT CAST(%I AS bigint), CAST(weight AS bigint) FROM %I WHERE weight IS NOT NULL' || cond
        || ' ORDER BY weight ' || CASE WHEN a_max THEN 'DESC' ELSE 'ASC' END || ' LIMIT 1', k, lower(a_table)) USING a_deleted;
END $$;

CREATE FUNCTION classif_tree_edge_weight(a_table text, a_high_due text, a_max boolean, a_deleted bigint)
    RETURNS TABLE (due varchar, isn_node bigint, weight bigint) LANGUAGE plpgsql AS $$
BEGIN
    RETURN QUERY EXECUTE format('SELECT CAST(due AS varchar), CAST(isn_node AS bigint), CAST(weight AS bigint) FROM %I'
        || ' WHERE weight IS NOT NULL AND parent_due = $2 AND ($1 = 1 OR COALESCE(deleted, 0) = 0)'
        || ' ORDER BY weight ' || CASE WHEN a_max THEN 'DESC' ELSE 'ASC' END || ' LIMIT 1', lower(a_table)) USING a_deleted, a_high_due;
END $$;

-- Passes the DELETED flag of a tree entry down to its subtree.
CREATE FUNCTION classif_tree_update_children_deleted(a_table text, a_due text) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
    EXECUTE format('UPDATE %I c SET deleted = p.deleted FROM %I p WHERE p.due = $1 AND c.due LIKE $1 || ''%%'' AND c.due <> $1', lower(a_table), lower(a_table)) USING a_due;
    GET DIAGNOSTICS n = ROW_COUNT;
    RETURN n;
END $$;

-- A tree entry takes its parent's DUE and ISN from its own DUE when they are not given.
CREATE FUNCTION classif_tree_links() RETURNS trigger LANGUAGE plpgsql AS $$
DECLARE p text := NULLIF(regexp_replace(NEW.due, '[^.]*\.$', ''), '');
BEGIN
    IF NEW.parent_due IS NULL THEN
        NEW.parent_due := p;
    END IF;
    IF NEW.isn_high_node IS NULL AND p IS NOT NULL THEN
        EXECUTE format('SELECT isn_node FROM %I WHERE due = $1', TG_TABLE_NAME) INTO NEW.isn_high_node USING p;
    END IF;
    RETURN NEW;
END $$;

CREATE TRIGGER rubric_cl_links BEFORE INSERT ON rubric_cl FOR EACH ROW EXECUTE FUNCTION classif_tree_links();
CREATE TRIGGER region_cl_links BEFORE INSERT ON region_cl FOR EACH ROW EXECUTE FUNCTION classif_tree_links();
CREATE TRIGGER citstatus_cl_links BEFORE INSERT ON citstatus_cl FOR EACH ROW EXECUTE FUNCTION classif_tree_links();
CREATE TRIGGER docgroup_cl_links BEFORE INSERT ON docgroup_cl FOR EACH ROW EXECUTE FUNCTION classif_tree_links();
CREATE TRIGGER department_links BEFORE INSERT ON department FOR EACH ROW EXECUTE FUNCTION classif_tree_links();
CREATE TRIGGER organiz_cl_links BEFORE INSERT ON organiz_cl FOR EACH ROW EXECUTE FUNCTION classif_tree_links();

-- A contact takes the ISN of its organisation from the organisation's DUE when not given.
CREATE FUNCTION contact_organiz() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    IF NEW.isn_organiz IS NULL AND NEW.due IS NOT NULL THEN
        SELECT o.isn_node INTO NEW.isn_organiz FROM organiz_cl o WHERE o.due = NEW.due;
    END IF;
    RETURN NEW;
END $$;

CREATE TRIGGER contact_organiz BEFORE INSERT ON contact FOR EACH ROW EXECUTE FUNCTION contact_organiz();

-- Adds (cr_ar_field) or drops (drop_ar_field, with its description and category) the column of an extra
-- attribute in the value tables of its kind: R documents and projects, O organisations,
-- C citizens, T rubrics. Returns 0 when done.
CREATE FUNCTION ar_value_tables(a_owner text) RETURNS text[] LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE a_owner WHEN 'R' THEN ARRAY['ar_rc_value', 'ar_prj_value'] WHEN 'O' THEN ARRAY['ar_organiz_value']
                        WHEN 'C' THEN ARRAY['ar_citizen_value'] WHEN 'T' THEN ARRAY['ar_rubric_value'] ELSE ARRAY[]::text[] END
$$;

CREATE FUNCTION cr_ar_field(a_isn bigint) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE
    d record;
    t text;
BEGIN
    SELECT * INTO d FROM ar_descript WHERE isn_ar_descript = a_isn;
    IF NOT FOUND OR COALESCE(d.api_name, '') = '' THEN
        RETURN 1;
    END IF;
    FOREACH t IN ARRAY ar_value_tables(COALESCE(NULLIF(d.owner, '_'), d.status)) LOOP
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS %I %s', t, lower(d.api_name),
            CASE lower(d.ar_type) WHEN 'date' THEN 'timestamp' WHEN 'datetime' THEN 'timestamp' WHEN 'decimal' THEN 'numeric' WHEN 'flag' THEN 'integer'
                                  WHEN 'int' THEN 'bigint' WHEN 'integer' THEN 'bigint' WHEN 'number' THEN 'bigint' ELSE 'varchar' END);
    END LOOP;
    RETURN 0;
END $$;

CREATE FUNCTION drop_ar_field(a_isn bigint) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE
    d record;
    t text;
BEGIN
    SELECT * INTO d FROM ar_descript WHERE isn_ar_descript = a_isn;
    IF NOT FOUND THEN
        RETURN 1;
    END IF;
    IF COALESCE(d.api_name, '') <> '' THEN
        FOREACH t IN ARRAY ar_value_tables(COALESCE(NULLIF(d.owner, '_'), d.status)) LOOP
            EXECUTE format('ALTER TABLE %I DROP COLUMN IF EXISTS %I', t, lower(d.api_name));
        END LOOP;
    END IF;
    DELETE FROM ar_value_list WHERE isn_ar_descript = a_isn;
    DELETE FROM ar_category WHERE isn_ar_descript = a_isn;
    DELETE FROM ar_descript WHERE isn_ar_descript = a_isn;
    RETURN 0;
END $$;

-- A date moved by a number of days: calendar days (type 1), or working days (type 2) where
-- Saturday and Sunday rest unless CALENDAR_CL names the day a working one (2) and other days work
-- unless it names them a day off or a holiday (1, 3).
CREATE FUNCTION date_add_days(a_date timestamp, a_days integer, a_type integer) RETURNS timestamp LANGUAGE plpgsql STABLE AS $$
DECLARE
    d timestamp := a_date;
    left_days integer := abs(a_days);
    step interval := CASE WHEN a_days < 0 THEN interval '-1 day' ELSE interval '1 day' END;
    kind integer;
BEGIN
    IF a_type IS DISTINCT FROM 2 THEN
        RETURN a_date + a_days * interval '1 day';
    END IF;
    WHILE left_days > 0 LOOP
        d := d + step;
        SELECT c.date_type INTO kind FROM calendar_cl c WHERE c.date_calendar::date = d::date LIMIT 1;
        IF (kind = 2) OR (kind IS NULL AND extract(isodow FROM d) < 6) OR (kind IS NOT NULL AND kind NOT IN (1, 2, 3) AND extract(isodow FROM d) < 6) THEN
            left_days := left_days - 1;
        END IF;
        kind := NULL;
    END LOOP;
    RETURN d;
END $$;

-- The roots of the tree classifiers, and the built-in administrator's rights on their whole trees.
INSERT INTO RUBRIC_CL (DUE, ISN_NODE, IS_NODE, CLASSIF_NAME, RUBRIC_CODE, PROTECTED, DELETED, WEIGHT) VALUES ('0.', 0, 0, 'Рубрикатор', '0', 1, 0, 0);
INSERT INTO REGION_CL (DUE, ISN_NODE, IS_NODE, CLASSIF_NAME, PROTECTED, DELETED, WEIGHT) VALUES ('0.', 0, 0, 'Регионы', 1, 0, 0);
INSERT INTO CITSTATUS_CL (DUE, ISN_NODE, IS_NODE, CLASSIF_NAME, PROTECTED, DELETED, WEIGHT) VALUES ('0.', 0, 0, 'Категории граждан', 1, 0, 0);
INSERT INTO DOCGROUP_CL (DUE, ISN_NODE, IS_NODE, CLASSIF_NAME, PROTECTED, DELETED, WEIGHT, RC_TYPE, DOCNUMBER_FLAG, PRJ_NUM_FLAG, E_DOCUMENT) VALUES ('0.', 0, 0, 'Группы документов', 1, 0, 0, 0, 0, 0, 0);
-- The system file limits (group "0."), one row a category, with no limits: a group's empty row falls back to them.
INSERT INTO DG_FILE_CONSTRAINT (DUE, CATEGORY, ISN_DOCGROUP, ONE_FILE)
    SELECT '0.', c, 0, 0 FROM unnest(ARRAY['DOC_RC', 'RESOLUTION', 'REPLY', 'PRJ_RC', 'PRJ_VISA_SIGN']) AS c;
INSERT INTO DEPARTMENT (DUE, ISN_NODE, IS_NODE, CLASSIF_NAME, PROTECTED, DELETED, WEIGHT, DEPARTMENT_DUE, CARD_FLAG, POST_H) VALUES ('0.', 0, 0, 'Подразделения', 1, 0, 0, '0.', 0, 0);
INSERT INTO ORGANIZ_CL (DUE, ISN_NODE, IS_NODE, CLASSIF_NAME, PROTECTED, DELETED, WEIGHT, NEW_RECORD) VALUES ('0.', 0, 0, 'Организации', 1, 0, 0, 0);
INSERT INTO AR_CATEGORY (DUE, ISN_NODE, IS_NODE, CLASSIF_NAME, PROTECTED, DELETED, WEIGHT) VALUES ('0.', 0, 0, 'Категории реквизитов', 1, 0, 0);
INSERT INTO USER_TECH (ISN_LCLASSIF, FUNC_NUM, DUE, ALLOWED)
    SELECT 0, f, '0.', 1 FROM unnest(ARRAY[8, 9, 10, 14, 18, 29]) AS f;
-- System parameters the classifier rules read (unique rubric names off, stream scanning off).
INSERT INTO USER_PARMS (ISN_USER_OWNER, PARM_NAME, PARM_GROUP, PARM_VALUE)
    VALUES (-99, 'UNIQ_RUBRIC_CL', -99, 'NO'), (-99, 'STREAMSCAN_FUNCTIONS', -99, 'NO')
    ON CONFLICT DO NOTHING;

-- System parameters the registration of cards reads (ON CONFLICT: other areas may seed the same).
INSERT INTO USER_PARMS (ISN_USER_OWNER, PARM_NAME, PARM_GROUP, PARM_VALUE) VALUES
    (-99, 'RC_CTRL', -99, '0'),
    (-99, 'RC_CTRL_ABS', -99, '0')
ON CONFLICT DO NOTHING;

-- Numbering of cards. NUMCREATION keeps per counter (numbering group, year, base) the row of the
-- greatest number given (FLAG_MAX = 1) and rows of single numbers (FLAG_MAX = 0): returned ones
-- (USER_ID null, free to give again) and reserved ones (USER_ID = the session, LOCK_TIME). A
-- reserved number stays locked until the card that took it is saved (FixNumCreation).

-- The group whose counter numbers a group's documents: the nearest group up the tree (itself
-- first) with DOCNUMBER_FLAG = 1, else the group itself.
CREATE OR REPLACE FUNCTION delo_numbering_group(p_due varchar) RETURNS bigint AS $$
DECLARE
    g record;
    cur varchar := p_due;
    own bigint;
BEGIN
    LOOP
        SELECT ISN_NODE, DOCNUMBER_FLAG, PARENT_DUE INTO g FROM DOCGROUP_CL WHERE DUE = cur;
        EXIT WHEN NOT FOUND;
        IF own IS NULL THEN own := g.ISN_NODE; END IF;
        IF g.DOCNUMBER_FLAG = 1 THEN RETURN g.ISN_NODE; END IF;
        EXIT WHEN g.PARENT_DUE IS NULL OR g.PARENT_DUE = cur;
        cur := g.PARENT_DUE;
    END LOOP;
    RETURN own;
END $$ LANGUAGE plpgsql;

-- The department of a card that stands for its organisation: the nearest department up the
-- tree with DUE_LINK_ORGANIZ (its DUE); NULL when there is none.
CREATE OR REPLACE FUNCTION delo_card_org_dep(p_due varchar) RETURNS varchar AS $$
DECLARE
    d record;
    cur varchar := p_due;
BEGIN
    LOOP
        SELECT DUE_LINK_ORGANIZ, PARENT_DUE INTO d FROM DEPARTMENT WHERE DUE = cur;
        EXIT WHEN NOT FOUND;
        IF d.DUE_LINK_ORGANIZ IS NOT NULL THEN
            RETURN cur;
        END IF;
        EXIT WHEN d.PARENT_DUE IS NULL OR d.PARENT_DUE = cur;
        cur := d.PARENT_DUE;
    END LOOP;
    RETURN NULL;
END $$ LANGUAGE plpgsql;

-- The organisation linked to a card (department): the one of delo_card_org_dep, as the ISN of
-- that organisation; -1 when there is none.
CREATE OR REPLACE FUNCTION delo_card_org(p_due varchar) RETURNS bigint AS $$
    SELECT COALESCE((SELECT o.ISN_NODE FROM DEPARTMENT d JOIN ORGANIZ_CL o ON o.DUE = d.DUE_LINK_ORGANIZ
                      WHERE d.DUE = delo_card_org_dep(p_due)), -1)
$$ LANGUAGE sql;

-- The export data of mailings of cards (EXPORTDATA_ADD under the central-bank functions): one row
-- a mailing that got its send date (STATE 1) or lost it (STATE 2), with what the export names.
CREATE TABLE EXPORTDATA (
    ISN_EXPORTDATA bigserial PRIMARY KEY,
    STATE integer, ISN_REF_SEND bigint, DELIVERY_NAME varchar, ISN_DELIVERY bigint, SEND_DATE timestamp,
    SEND_NOTE varchar, SEND_CONSISTS varchar, ISN_DOC bigint, FREE_NUM varchar, DOC_DATE timestamp,
    INS_DATE timestamp, DOCGROUP_NAME varchar, DOCGROUP_INDEX varchar, DUE_DOCGROUP varchar, GRIF_NAME varchar,
    CONSISTS varchar, SIGNER_NAME varchar, SIGNER_ISN varchar, SIGNER_DEP_NAME varchar, EXEC_NAME varchar,
    EXEC_DEP_NAME varchar, ISN_ADDRESSEE bigint, ADDRESSEE_FULLNAME varchar, ZIPCODE varchar, ADDRESS varchar,
    SETTLEMENT varchar, REGION_PATH varchar, COUNTRY varchar, SEND_PERSON varchar, ADDRESSEE_NAME varchar,
    ISN_SENDING_ORG bigint, SENDING_ORG_NAME varchar, GLOBAL_ID varchar,
    CREATED timestamp DEFAULT localtimestamp
);

-- A card the user may read (SecurityHelper.CanViewNoDB): one he registered; one whose security
-- level is among his (USERSECUR) and whose group is allowed to him (USER_DOCGROUP_ACCESS, the
-- longest DUE prefix decides), when the card goes by its card indexes (ACCESS_MODE 0) and he may
-- search in all of them (DELO_RIGHTS position 2) or in one of the card's (FUNCLIST position 2),
-- or when it is confidential (ACCESS_MODE 1) and he may view such cards from the root ("0.",
-- DELO_RIGHTS position 25 with its USERDEP row); or one in a cabinet of his.
CREATE OR REPLACE FUNCTION delo_user_can_read_doc(p_user bigint, p_doc bigint) RETURNS boolean AS $$
SELECT EXISTS (SELECT 1 FROM DOC_RC t JOIN USER_CL u ON u.ISN_LCLASSIF = p_user WHERE t.ISN_DOC = p_doc AND (
    t.INS_WHO = p_user
    OR (EXISTS (SELECT 1 FROM USERSECUR us WHERE us.ISN_LCLASSIF = p_user AND us.SECURLEVEL = t.SECURLEVEL)
        AND (SELECT a.ALLOWED FROM USER_DOCGROUP_ACCESS a WHERE a.ISN_LCLASSIF = p_user AND t.DUE_DOCGROUP LIKE a.DUE || '%'
             ORDER BY length(a.DUE) DESC LIMIT 1) = 1
        AND ((t.ACCESS_MODE = 0 AND (substr(u.DELO_RIGHTS, 2, 1) NOT IN ('', '0', ' ')
                OR EXISTS (SELECT 1 FROM REF_ACCESS_CARD rac JOIN USERCARD uc ON uc.DUE = rac.DUE
                            WHERE rac.ISN_REF_DOC = t.ISN_DOC AND uc.ISN_LCLASSIF = p_user
                              AND substr(COALESCE(uc.FUNCLIST, ''), 2, 1) NOT IN ('', ' ', '0'))))
          OR (t.ACCESS_MODE = 1 AND substr(u.DELO_RIGHTS, 25, 1) NOT IN ('', '0', ' ')
              AND EXISTS (SELECT 1 FROM USERDEP ud WHERE ud.ISN_LCLASSIF = p_user AND ud.FUNC_NUM = 25 AND ud.DUE = '0.'))))
    OR EXISTS (SELECT 1 FROM DOC_FOLDER_ITEM fi JOIN USER_CABINET ucab ON ucab.ISN_CABINET = fi.ISN_CABINET
                WHERE fi.ISN_DOC = t.ISN_DOC AND ucab.ISN_LCLASSIF = p_user)))
$$ LANGUAGE sql STABLE;

-- A project the user may read outside its own figurant rules: its security level is among the
-- user's (USERSECUR), its group is allowed to the user (USER_DOCGROUP_ACCESS, the longest DUE
-- prefix decides), and the user may search in all cards (DELO_RIGHTS position 2).
CREATE OR REPLACE FUNCTION delo_user_can_read_prj(p_user bigint, p_prj bigint) RETURNS boolean AS $$
SELECT EXISTS (SELECT 1 FROM PRJ_RC t WHERE t.ISN_PRJ = p_prj
    AND EXISTS (SELECT 1 FROM USERSECUR us WHERE us.ISN_LCLASSIF = p_user AND us.SECURLEVEL = t.SECURLEVEL)
    AND (SELECT a.ALLOWED FROM USER_DOCGROUP_ACCESS a
          WHERE a.ISN_LCLASSIF = p_user AND t.DUE_DOCGROUP LIKE a.DUE || '%'
          ORDER BY length(a.DUE) DESC LIMIT 1) = 1
    AND EXISTS (SELECT 1 FROM USER_CL u WHERE u.ISN_LCLASSIF = p_user AND substr(u.DELO_RIGHTS, 2, 1) NOT IN ('', '0', ' ')))
$$ LANGUAGE sql STABLE;

-- Gives the next number of a counter: the smallest returned number, else one past the greatest.
-- With a session the number is reserved for it; without one it is taken for good.
CREATE OR REPLACE FUNCTION delo_num_take(p_dg bigint, p_year integer, p_base bigint, p_session varchar) RETURNS integer AS $$
DECLARE
    n integer;
    m record;
BEGIN
    PERFORM pg_advisory_xact_lock(hashtext('NUMCREATION:' || p_dg || ':' || p_year || ':' || p_base));
    SELECT CURRENT_NUMBER INTO n FROM NUMCREATION
        WHERE ISN_DOCGROUP = p_dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND USER_ID IS NULL AND FLAG_MAX = 0
        ORDER BY CURRENT_NUMBER LIMIT 1;
    IF FOUND THEN
        IF p_session IS NULL THEN
            DELETE FROM NUMCREATION WHERE ISN_DOCGROUP = p_dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND CURRENT_NUMBER = n;
        ELSE
            UPDATE NUMCREATION SET USER_ID = p_session, LOCK_TIME = now()
                WHERE ISN_DOCGROUP = p_dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND CURRENT_NUMBER = n;
        END IF;
        RETURN n;
    END IF;
    SELECT * INTO m FROM NUMCREATION
        WHERE ISN_DOCGROUP = p_dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND FLAG_MAX = 1
        ORDER BY CURRENT_NUMBER DESC LIMIT 1;
    IF FOUND THEN
        n := m.CURRENT_NUMBER + 1;
        IF m.USER_ID IS NULL THEN
            DELETE FROM NUMCREATION WHERE ISN_DOCGROUP = p_dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND CURRENT_NUMBER = m.CURRENT_NUMBER;
        ELSE
            UPDATE NUMCREATION SET FLAG_MAX = 0
                WHERE ISN_DOCGROUP = p_dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND CURRENT_NUMBER = m.CURRENT_NUMBER;
        END IF;
    ELSE
        n := 1;
    END IF;
    INSERT INTO NUMCREATION (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE, FLAG_MAX, USER_ID, LOCK_TIME)
        VALUES (p_dg, p_year, n, p_base, 1, p_session, CASE WHEN p_session IS NULL THEN NULL ELSE now() END);
    RETURN n;
END $$ LANGUAGE plpgsql;

-- Reserves a number for a session: 'N' the next one; any other operation the given number when it
-- is free (returned) or above the greatest. Gives the number, or 0 when it cannot be reserved.
CREATE OR REPLACE FUNCTION delo_num_reserve(p_oper varchar, p_due varchar, p_year integer, p_num integer, p_session varchar, p_base bigint) RETURNS integer AS $$
DECLARE
    dg bigint := delo_numbering_group(p_due);
    mx integer;
BEGIN
    IF dg IS NULL THEN
        RAISE EXCEPTION 'Группа документов % не найдена', p_due;
    END IF;
    IF p_oper = 'N' OR COALESCE(p_num, 0) <= 0 THEN
        RETURN delo_num_take(dg, p_year, p_base, COALESCE(p_session, ''));
    END IF;
    PERFORM pg_advisory_xact_lock(hashtext('NUMCREATION:' || dg || ':' || p_year || ':' || p_base));
    UPDATE NUMCREATION SET USER_ID = COALESCE(p_session, ''), LOCK_TIME = now()
        WHERE ISN_DOCGROUP = dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND CURRENT_NUMBER = p_num AND USER_ID IS NULL;
    IF FOUND THEN RETURN p_num; END IF;
    SELECT max(CURRENT_NUMBER) INTO mx FROM NUMCREATION WHERE ISN_DOCGROUP = dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base;
    IF mx IS NOT NULL AND p_num <= mx THEN RETURN 0; END IF;
    UPDATE NUMCREATION SET FLAG_MAX = 0 WHERE ISN_DOCGROUP = dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND FLAG_MAX = 1 AND USER_ID IS NOT NULL;
    DELETE FROM NUMCREATION WHERE ISN_DOCGROUP = dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND FLAG_MAX = 1;
    INSERT INTO NUMCREATION (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE, FLAG_MAX, USER_ID, LOCK_TIME)
        VALUES (dg, p_year, p_num, p_base, 1, COALESCE(p_session, ''), now());
    RETURN p_num;
END $$ LANGUAGE plpgsql;

-- A number taken by a saved card: its reservation ends; a number above the greatest becomes it.
CREATE OR REPLACE FUNCTION delo_num_fix(p_num integer, p_due varchar, p_year integer, p_base bigint) RETURNS integer AS $$
DECLARE
    dg bigint := delo_numbering_group(p_due);
    mx integer;
BEGIN
    DELETE FROM NUMCREATION WHERE ISN_DOCGROUP = dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND CURRENT_NUMBER = p_num AND FLAG_MAX = 0;
    UPDATE NUMCREATION SET USER_ID = NULL, LOCK_TIME = NULL
        WHERE ISN_DOCGROUP = dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND CURRENT_NUMBER = p_num AND FLAG_MAX = 1;
    SELECT max(CURRENT_NUMBER) INTO mx FROM NUMCREATION WHERE ISN_DOCGROUP = dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND FLAG_MAX = 1;
    IF mx IS NULL OR mx < p_num THEN
        DELETE FROM NUMCREATION WHERE ISN_DOCGROUP = dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND FLAG_MAX = 1 AND USER_ID IS NULL;
        UPDATE NUMCREATION SET FLAG_MAX = 0 WHERE ISN_DOCGROUP = dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND FLAG_MAX = 1;
        INSERT INTO NUMCREATION (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE, FLAG_MAX) VALUES (dg, p_year, p_num, p_base, 1);
    END IF;
    RETURN p_num;
END $$ LANGUAGE plpgsql;

-- A number given back (deleted card): it becomes free to be given again.
CREATE OR REPLACE FUNCTION delo_num_return(p_due varchar, p_year integer, p_num integer, p_base bigint) RETURNS integer AS $$
DECLARE
    dg bigint := delo_numbering_group(p_due);
BEGIN
    IF dg IS NULL OR COALESCE(p_num, 0) <= 0 THEN RETURN 0; END IF;
    UPDATE NUMCREATION SET USER_ID = NULL, LOCK_TIME = NULL
        WHERE ISN_DOCGROUP = dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND CURRENT_NUMBER = p_num;
    IF NOT FOUND THEN
        INSERT INTO NUMCREATION (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE, FLAG_MAX) VALUES (dg, p_year, p_num, p_base, 0);
    END IF;
    -- the greatest number itself is free now: the counter goes back, the next number drawn is it
    DELETE FROM NUMCREATION WHERE ISN_DOCGROUP = dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND CURRENT_NUMBER = p_num AND FLAG_MAX = 1;
    IF FOUND THEN
        INSERT INTO NUMCREATION (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE, FLAG_MAX)
            SELECT dg, p_year, p_num - 1, p_base, 1 WHERE p_num > 1
            ON CONFLICT (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE) DO UPDATE SET FLAG_MAX = 1;
    END IF;
    RETURN p_num;
END $$ LANGUAGE plpgsql;

-- Editing a counter by hand: 0 sets the greatest number, 1 removes a single number, 2 makes a
-- single number free.
CREATE OR REPLACE FUNCTION delo_num_change(p_mode integer, p_base bigint, p_dg bigint, p_year integer, p_num integer) RETURNS integer AS $$
BEGIN
    IF p_mode = 0 THEN
        DELETE FROM NUMCREATION WHERE ISN_DOCGROUP = p_dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND FLAG_MAX = 1 AND USER_ID IS NULL;
        UPDATE NUMCREATION SET FLAG_MAX = 0 WHERE ISN_DOCGROUP = p_dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND FLAG_MAX = 1;
        INSERT INTO NUMCREATION (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE, FLAG_MAX) VALUES (p_dg, p_year, p_num, p_base, 1)
            ON CONFLICT (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE) DO UPDATE SET FLAG_MAX = 1;
    ELSIF p_mode = 1 THEN
        DELETE FROM NUMCREATION WHERE ISN_DOCGROUP = p_dg AND YEAR_NUMBER = p_year AND ISN_NUM_BASE = p_base AND CURRENT_NUMBER = p_num AND FLAG_MAX = 0;
    ELSE
        INSERT INTO NUMCREATION (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE, FLAG_MAX) VALUES (p_dg, p_year, p_num, p_base, 0)
            ON CONFLICT (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE) DO UPDATE SET USER_ID = NULL, LOCK_TIME = NULL;
    END IF;
    RETURN p_num;
END $$ LANGUAGE plpgsql;

-- Owners of the copies of a document: the latest journal record (by send date) of each original
-- or copy holds it (OWNER_FLAG = 1).
CREATE OR REPLACE FUNCTION delo_upd_journal_owner(p_doc bigint) RETURNS integer AS $$
DECLARE
    n integer;
BEGIN
    UPDATE JOURNAL j SET OWNER_FLAG = CASE WHEN j.ISN_JOURNAL = (
            SELECT k.ISN_JOURNAL FROM JOURNAL k
             WHERE k.ISN_DOC = j.ISN_DOC AND k.ORIG_FLAG = j.ORIG_FLAG
               AND k.ORIGINAL_NUM IS NOT DISTINCT FROM j.ORIGINAL_NUM AND k.COPY_NAME IS NOT DISTINCT FROM j.COPY_NAME
             ORDER BY k.SEND_DATE DESC NULLS LAST, k.ISN_JOURNAL DESC LIMIT 1) THEN 1 ELSE 0 END
     WHERE j.ISN_DOC = p_doc AND j.ORIG_FLAG IN (1, 2);
    GET DIAGNOSTICS n = ROW_COUNT;
    RETURN n;
END $$ LANGUAGE plpgsql;

-- Logical deletion of a card: the card is marked DELETED and listed in DOC_DELETED (its number,
-- date, group, content, files, who deleted it and when); its rows stay until the final deletion
-- (delo_doc_real_delete).
CREATE OR REPLACE FUNCTION delo_doc_deleted(p_doc bigint, p_who bigint) RETURNS integer AS $$
BEGIN
    INSERT INTO DOC_DELETED (ISN_DOC, ORIGINAL_KIND_DOC, FREE_NUM, DOC_DATE, ANNOTAT, FILE_COUNT, DUE_DOCGROUP, DEL_WHO, DEL_DATE)
    SELECT d.ISN_DOC, d.KIND_DOC, d.FREE_NUM, d.DOC_DATE, d.ANNOTAT,
           (SELECT count(*) FROM REF_FILE f WHERE f.ISN_REF_DOC = d.ISN_DOC), d.DUE_DOCGROUP, p_who, now()
      FROM DOC_RC d WHERE d.ISN_DOC = p_doc
    ON CONFLICT (ISN_DOC) DO NOTHING;
    UPDATE DOC_RC SET DELETED = 1 WHERE ISN_DOC = p_doc;
    RETURN 1;
END $$ LANGUAGE plpgsql;

-- Final deletion of a card: its rows and those of its parts (its resolutions with theirs), then its
-- DOC_DELETED entry.
CREATE OR REPLACE FUNCTION delo_doc_real_delete(p_doc bigint) RETURNS integer AS $$
DECLARE
    t record;
BEGIN
    PERFORM delete_resolution_rows(ISN_RESOLUTION) FROM RESOLUTION WHERE ISN_REF_DOC = p_doc;
    DELETE FROM REF_FILE_EDS WHERE ISN_REF_FILE IN (SELECT ISN_REF_FILE FROM REF_FILE WHERE ISN_REF_DOC = p_doc);
    DELETE FROM REF_FILE_ACCESS WHERE ISN_REF_FILE IN (SELECT ISN_REF_FILE FROM REF_FILE WHERE ISN_REF_DOC = p_doc);
    DELETE FROM REF_FILE WHERE ISN_REF_DOC = p_doc;
    FOR t IN SELECT c.table_name, c.column_name FROM information_schema.columns c
              WHERE c.table_schema = current_schema()
                AND c.table_name IN ('ref_send', 'ref_corresp', 'ref_letter', 'ref_rubric', 'ref_link', 'ref_visa', 'ref_soisp',
                                     'journal', 'doc_who', 'doc_sign', 'doc_exe', 'acquaintance', 'ar_rc_value', 'doc_folder_item',
                                     'ref_access_card', 'forward')
                AND c.column_name IN ('isn_doc', 'isn_ref_doc', 'isn_doc_inp', 'isn_doc_out', 'isn_rc')
    LOOP
        EXECUTE format('DELETE FROM %I WHERE %I = $1', t.table_name, t.column_name) USING p_doc;
    END LOOP;
    DELETE FROM DOC_RC WHERE ISN_DOC = p_doc;
    DELETE FROM DOC_DELETED WHERE ISN_DOC = p_doc;
    RETURN 1;
END $$ LANGUAGE plpgsql;

-- Parameters of the administrator (user 0): every parameter USER_PARMS_Helper reads, at its
-- empty value (NO, 0 or none; the search index INDEXKIND at its default, lucene).
INSERT INTO USER_PARMS (ISN_USER_OWNER, PARM_NAME, PARM_GROUP, PARM_VALUE) VALUES
    (0, 'INDEXKIND', 0, 'lucene'),
    (0, 'INDEXHOST', 0, NULL),
    (0, 'INDEXCFG', 0, NULL),
    (0, 'CRYPTO_ACTIVEX', 0, NULL),
    (0, 'CRYPTO_INITSTR', 0, NULL),
    (0, 'RESOLUTION_PRINT', 0, 'NO'),
    (0, 'REESTR_DATE_INTERVAL', 0, NULL),
    (0, 'CUR_CABINET', 0, 'NO'),
    (0, 'ORIG_FLAG', 0, '0'),
    (0, 'REESTR_NOT_INCLUDED', 0, 'NO'),
    (0, 'REESTR_ONE_TO_ONE', 0, 'NO'),
    (0, 'SELECT_ITEMS', 0, 'NO'),
    (0, 'PARAM_WINDOW', 0, 'NO'),
    (0, 'CORRECT_CTRL_DATE', 0, 'NO'),
    (0, 'INFORM_DIFFERENCE_CTRL_DATE', 0, 'NO'),
    (0, 'SHOW_RAC_DATE', 0, 'NO'),
    (0, 'SHOW_ALL_RESLIST', 0, 'NO'),
    (0, 'CLOSE_RC_AFTER_SAVE_RESOLUTION', 0, 'NO'),
    (0, 'SHOW_REPLY_NOTE', 0, 'NO'),
    (0, 'GPD_FLAG', 0, 'NO'),
    (0, 'VOL_FLAG', 0, 'NO'),
    (0, 'MARKDOC', 0, '0'),
    (0, 'ADD_JOURNAL_RESOL_AUTHOR', 0, 'NO'),
    (0, 'ADD_JOURNAL_CONTROLLER', 0, 'NO'),
    (0, 'ADD_JOURNAL_RESOL_REPLY', 0, 'NO'),
    (0, 'ADD_JOURNAL_4DOC', 0, 'NO'),
    (0, 'MARKDOCKND', 0, '0'),
    (0, 'ADD_ADRESS_REPORGANIZ', 0, 'NO'),
    (0, 'MARKDOCKND1', 0, '0'),
    (0, 'ORGGROUP', 0, NULL),
    (0, 'PKI_ACTIVEX', 0, NULL),
    (0, 'PKI_INITSTR', 0, NULL),
    (0, 'CERT_STORE', 0, NULL),
    (0, 'CERT_USER_STORES', 0, NULL),
    (0, 'CERT_OTHER_STORES', 0, NULL),
    (0, 'ANCUD', 0, NULL),
    (0, 'DIFF_CHECK_EDS', 0, 'NO'),
    (0, 'DIFF_CHECK_CRYPTO_INITSTR', 0, NULL),
    (0, 'DIFF_CHECK_PKI_INITSTR', 0, NULL),
    (0, 'CERT_DIFF_CHECK_STORES', 0, NULL),
    (0, 'LINKED_SEARCHPARAM', 0, NULL),
    (0, 'LINKED_SEARCHVALUE', 0, NULL),
    (0, 'LINKED_SEARCHYEAR', 0, NULL),
    (0, 'LINKED_LINKTYPE', 0, NULL),
    (0, 'RESPRJ_PRIORITY_DEFAULT', 0, '0'),
    (0, 'RS_OUTER_DEFAULT_DELIVERY', 0, NULL),
    (0, 'RS_OUTER_DEFAULT_SENDING_TYPE', 0, '0'),
    (0, 'RS_OUTER_FILL_SEND_DATE', 0, 'NO'),
    (0, 'RS_INNER_DEFAULT_ORIG', 0, '0'),
    (0, 'RS_INNER_FILL_SEND_DATE', 0, 'NO'),
    (0, 'LINKS_SHOW_DG', 0, 'NO'),
    (0, 'LINKS_SHOW_CONTENT', 0, 'NO'),
    (0, 'LINKS_SHOW_FIRST', 0, 'NO'),
    (0, 'LINKS_SHOW_FILES', 0, 'NO'),
    (0, 'LINKS_SORT', 0, NULL),
    (0, 'LINKS_SORT_ORDER', 0, '0'),
    (0, 'CORRESPONDENCE_SORT_ORDER', 0, '0'),
    (0, 'AUTOLOAD_TO_EXEC_CURR_CAB', 0, 'NO'),
    (0, 'AUTOLOAD_TO_DELO_CURR_CAB', 0, 'NO'),
    (0, 'FILELOCK', 0, 'NO'),
    (0, 'FILE_DONTDEL', 0, 'NO'),
    (0, 'CORR_SIGN', 0, 'NO'),
    (0, 'ADDR_WHOUM', 0, 'NO'),
    (0, 'SCRATCH_RC', 0, 'NO'),
    (0, 'SCRATCH_RESOL', 0, 'NO'),
    (0, 'OZN_RC_WITHOUT_RES_DELETE_FROM_CAB', 0, 'NO'),
    (0, 'INPUT_REP_RC_WITHOUT_RES_DELETE_FROM_CAB', 0, 'NO'),
    (0, 'OZN_FILL_REPLY', 0, 'NO'),
    (0, 'OZN_FILL_REPLY_TEXT', 0, NULL),
    (0, 'HILITE_RESOLUTION', 0, NULL),
    (0, 'HILITE_PRJ_RC', 0, NULL),
    (0, 'SEND_ORDER_TO', 0, '0'),
    (0, 'SEND_TO_REPLY_IN_AUTHOR_CABINET', 0, '0'),
    (0, 'DELFROMCAB', 0, 'NO'),
    (0, 'PRJ2RC_DIALOG', 0, 'NO'),
    (0, 'DELIVERY_TYPE', 0, '0'),
    (0, 'SECURLEVEL', 0, '0'),
    (0, 'PRJ2RC_COPY_REQUISITS', 0, NULL),
    (0, 'PRJ2RC_EXECUTOR_ROLE', 0, NULL),
    (0, 'FIRST_PRJEXEC_FROM_PREV', 0, 'NO'),
    (0, 'PARENT_RESOLUTION_TEXT', 0, 'NO'),
    (0, 'RESOLUTION_AUTHOR', 0, 'NO'),
    (0, 'PLAN_DATE_PARENT', 0, 'NO'),
    (0, 'INTERIM_DATE_PARENT', 0, 'NO'),
    (0, 'STATUS_EXEC_PARENT', 0, 'NO'),
    (0, 'RESOLUTION_PLAN_DATE_ASK', 0, 'NO'),
    (0, 'RESOLUTION_CONTROL_STATE', 0, NULL),
    (0, 'RESOLUTION_CONTROLLER', 0, NULL),
    (0, 'WEB_EDS_VERIFY_ON_SERVER', 0, 'NO'),
    (0, 'RESOLUTION_DATE', 0, NULL),
    (0, 'RESOLUTION_CICLE', 0, 'NO'),
    (0, 'USE_NEW_PRJ_RC', 0, 'NO'),
    (0, 'MOBCAB_ENABLED', 0, 'NO'),
    (0, 'MOBCAB_EMAIL_ADDRESS', 0, NULL),
    (0, 'MOBCAB_EMAIL_FORMAT', 0, '0'),
    (0, 'MOBCAB_ACTION_FORWARD', 0, 'NO'),
    (0, 'MOBCAB_ACTION_RESOLUTION', 0, 'NO'),
    (0, 'MOBCAB_ACTION_RES_PROJECT', 0, 'NO'),
    (0, 'MOBCAB_ACTION_VISA', 0, 'NO'),
    (0, 'MOBCAB_ACTION_SIGN', 0, 'NO'),
    (0, 'MOBCAB_VISASIGN_ATTACH_FIGURANT_FILES', 0, 'NO'),
    (0, 'MOBCAB_LIST_FORWARD', 0, '0'),
    (0, 'MOBCAB_LIST_REPLY', 0, '0'),
    (0, 'MOBCAB_LIST_CONTROLLER', 0, '0'),
    (0, 'RESOLUTION_SELECT_AUTHOR', 0, 'NO'),
    (0, 'RESOLUTION_SELECT_AUTHOR_PREV', 0, 'NO'),
    (0, 'RESOLUTION_PLAN_DATE_CASCADE_EXTENSION', 0, 'NO'),
    (0, 'RCSEND', 0, NULL),
    (0, 'RCSEND_LK', 0, NULL),
    (0, 'RCSEND_EPVV', 0, NULL),
    (0, 'RCSEND_ASPSD', 0, NULL),
    (0, 'RCSEND_SDS', 0, NULL),
    (0, 'MAILRECEIVE', 0, NULL),
    (0, 'MAILRECEIVE_LK', 0, NULL),
    (0, 'MAILRECEIVE_ASPSD', 0, NULL),
    (0, 'MAILRECEIVE_SDS', 0, NULL),
    (0, 'RECEIP_EMAIL', 0, NULL),
    (0, 'SEV_HIDE_SENDING', 0, 'NO'),
    (0, 'ARM_SEV_DLG', 0, 'NO'),
    (0, 'SEV_ALLOW_DELIVERY', 0, 'NO'),
    (0, 'CLASSIF_WEB_SUGGESTION', 0, 'NO'),
    (0, 'CATEGORY', 0, NULL),
    (0, 'COLLAGE_SHOW_MODE', 0, NULL),
    (0, 'DONT_SHOW_DOC_HIDDEN_FILES', 0, 'NO'),
    (0, 'DONT_SHOW_PRJ_HIDDEN_FILES', 0, 'NO'),
    (0, 'CLOSE_PRJ_AFTER_SAVE_VISA_SING_AND_ADD_SUBVISA', 0, 'NO'),
    (0, 'CBR_AUTO_NEXT_CARD', 0, 'NO'),
    (0, 'TYPE_PRINT_BARCODE', 0, '0'),
    (0, 'COUNT_PAGES_FOR_PRINT_BARCODE', 0, '0'),
    (0, 'CL_SHOW_DEP_REPLACE_BEFORE', 0, '0'),
    (0, 'EXPLANATION_STRING_FOR_PRINT_BARCODE', 0, 'NO'),
    (0, 'PAGE_ORIENTATION', 0, '0'),
    (0, 'SHABLONBARCODE', 0, NULL),
    (0, 'SHABLONBARCODEL', 0, NULL),
    (0, 'FORM_BARCODE_FOR_SEARCH', 0, 'NO'),
    (0, 'SAVEFORMAT', 0, NULL),
    (0, 'LOCKFILE_SSCAN', 0, '0'),
    (0, 'ARM_SND_ISN_DELIVERY', 0, '0'),
    (0, 'ARM_SND_SENDING_TYPE', 0, '0'),
    (0, 'CREATE_LINKED_DEFAULTS', 0, NULL),
    (0, 'EPP_DELETE_MESSAGE_AFTER_REGISTRATION', 0, 'NO'),
    (0, 'EPP_DELETE_MESSAGE_AFTER_REFUSAL_REGISTRATION', 0, 'NO'),
    (0, 'EPP_NOTIFY_ON_REGISTRATION_OR_REFUSAL', 0, '0'),
    (0, 'EPP_ATTACH_DOC_PASSPORT_TO_RC', 0, 'NO'),
    (0, 'EPP_RECEIVE_RUBRIC_RC_AND_IDENTIFY_BY', 0, '0'),
    (0, 'EPP_CORESP_ACCOMP', 0, 'NO'),
    (0, 'EPP_ADD_CITIZEN_TO_ORGANIZ', 0, 'NO'),
    (0, 'ADDR_EXPEDITION', 0, NULL),
    (0, 'RVO_NUMBER_FORMATION', 0, '0'),
    (0, 'RVO_URGENCY', 0, NULL),
    (0, 'RVO_IMPORTANCE', 0, NULL),
    (0, 'RVO_NOTE', 0, NULL),
    (0, 'MEDO_DELETE_MESSAGE_AFTER_REGISTRATION', 0, 'NO'),
    (0, 'MEDO_DELETE_MESSAGE_AFTER_REFUSAL_REGISTRATION', 0, 'NO'),
    (0, 'MEDO_ATTACH_DOC_PASSPORT_TO_RC', 0, 'NO'),
    (0, 'MEDO_RECEIVE_RUBRIC_RC_AND_IDENTIFY_BY', 0, '0'),
    (0, 'MEDO_ADD_CITIZEN_TO_ORGANIZ', 0, 'NO'),
    (0, 'MEDO_INDIVIDUAL_MESSAGES', 0, 'NO'),
    (0, 'MEDO_ADDRESS_IN_FIELD_TO', 0, '0'),
    (0, 'ARM_MEDO_HIDE', 0, 'NO'),
    (0, 'ARM_MEDO_DLG', 0, 'NO'),
    (0, 'TESTRAPID_ONSAVE', 0, 'NO'),
    (0, 'CASCADE_CONTROL', 0, 'NO'),
    (0, 'DOC_EXE_FROM_PREVIOUS_RC', 0, 'NO'),
    (0, 'DOC_SIGN_FROM_PREVIOUS_RC', 0, 'NO'),
    (0, 'TESTRAPID_USECORRESP', 0, 'NO')
ON CONFLICT DO NOTHING;

-- The other system parameters SYSTEM_PARMS_Helper reads, at their empty value (INDEXKIND at its
-- default, lucene); the period in which a registration may still be edited is one day (REG_UNIT 3
-- = days, REG_PERIOD 1).
INSERT INTO USER_PARMS (ISN_USER_OWNER, PARM_NAME, PARM_GROUP, PARM_VALUE) VALUES
    (-99, 'VS_SELF', -99, 'NO'),
    (-99, 'CHANGE_PASS', -99, 'NO'),
    (-99, 'PASS_MINLEN', -99, '0'),
    (-99, 'PASS_ALF', -99, '0'),
    (-99, 'PASS_CASE', -99, 'NO'),
    (-99, 'PASS_NUM', -99, '0'),
    (-99, 'PASS_SPEC', -99, '0'),
    (-99, 'PASS_LIST', -99, 'NO'),
    (-99, 'PASS_LIST_SUBSTR', -99, 'NO'),
    (-99, 'PASS_OLD', -99, '0'),
    (-99, 'PASS_DATE', -99, '0'),
    (-99, 'EDMSNAME', -99, NULL),
    (-99, 'EDMSPARM', -99, NULL),
    (-99, 'CONSTRAIN_DELO_LIST', -99, 'NO'),
    (-99, 'DB_CLOSED', -99, '0'),
    (-99, 'DIADOC_ISN_DELIVERY', -99, '0'),
    (-99, 'EMAIL_ISN_DELIVERY', -99, '0'),
    (-99, 'GATEPATH', -99, NULL),
    (-99, 'STORAGEPATH', -99, NULL),
    (-99, 'DIRECTSTORAGE', -99, NULL),
    (-99, 'MAX_FILESIZE', -99, '0'),
    (-99, 'RESOLUTION_REPLY_PROTECTED', -99, 'NO'),
    (-99, 'REPLY_CTRL_RESOLUTION_PROTECTED', -99, 'NO'),
    (-99, 'RESOLUTION_REPLY_DELETE_PROTECTED', -99, 'NO'),
    (-99, 'RES_PLAN_MORE_PARENT', -99, 'NO'),
    (-99, 'RES_DATE_LESS_PARENT', -99, 'NO'),
    (-99, 'PRJ_STAGE_FILE_PROTECTED', -99, '000000000'),
    (-99, 'PRJ_GROUP_FILE_PROTECTED', -99, NULL),
    (-99, 'PRJ_STAGE_VISA_PROTECTED', -99, '000000000'),
    (-99, 'PRJ_VERSION_PROTECTED', -99, 'NO'),
    (-99, 'PRJ_STAGE_SIGN_PROTECTED', -99, '000000000'),
    (-99, 'PRJ_REGTODAY_LIMIT', -99, NULL),
    (-99, 'PRJ_VISA_PROTECTED', -99, 'NO'),
    (-99, 'PRJ_BLOCK_DELETED_NUMBERS', -99, 'NO'),
    (-99, 'REG_UNIT', -99, '3'),
    (-99, 'REG_PERIOD', -99, '1'),
    (-99, 'SEV_ISN_DELIVERY', -99, '0'),
    (-99, 'SEV_ROOT_DIR', -99, NULL),
    (-99, 'EPVV_ISN_DELIVERY', -99, NULL),
    (-99, 'ASPSD_ISN_DELIVERY', -99, NULL),
    (-99, 'SDS_ISN_DELIVERY', -99, NULL),
    (-99, 'LK_ISN_DELIVERY', -99, NULL),
    (-99, 'REP_SELF', -99, 'NO'),
    (-99, 'MEDO_ISN_DELIVERY', -99, '0'),
    (-99, 'VIPNET_ISN_DELIVERY', -99, '0'),
    (-99, 'INDEXKIND', -99, 'lucene'),
    (-99, 'INDEXTIMEOUT', -99, NULL),
    (-99, 'INDEX_URL', -99, NULL),
    (-99, 'ES_SETTINGS', -99, NULL),
    (-99, 'APPSRV_CRYPTO_ACTIVEX', -99, NULL),
    (-99, 'APPSRV_CRYPTO_INITSTR', -99, NULL),
    (-99, 'APPSRV_PKI_ACTIVEX', -99, NULL),
    (-99, 'APPSRV_PKI_INITSTR', -99, NULL),
    (-99, 'CERT_APPSRV_STORES', -99, NULL),
    (-99, 'MAIL_INPUTS', -99, NULL),
    (-99, 'MAIL_OUTPUTS', -99, NULL),
    (-99, 'CONVERTER_USE', -99, 'NO'),
    (-99, 'APP_SHEDULER', -99, 'NO'),
    (-99, 'CONVERTER_INPUT_DIR', -99, NULL),
    (-99, 'CONVERTER_OUTPUT_DIR', -99, NULL),
    (-99, 'CONVERTER_TEMP_DIR', -99, NULL),
    (-99, 'CONVERTER_OUTPUT_SIZE', -99, '0'),
    (-99, 'MEDO_DATADIRSTORAGE', -99, NULL),
    (-99, 'CONTEXT_SECTIONS_ENABLED', -99, NULL),
    (-99, 'EDS_DELETE_DENIED', -99, 'NO'),
    (-99, 'FILE_WITH_EDS_PROTECTED', -99, 'NO'),
    (-99, 'VIEWPROT', -99, NULL),
    (-99, 'STRONG_USING_EDS_SIGN', -99, 'NO'),
    (-99, 'TECH_ADMIN_TYPE', -99, '0'),
    (-99, 'UNIQ_RUBRIC_CL', -99, 'NO'),
    (-99, 'EPP_ISN_DELIVERY', -99, NULL),
    (-99, 'STREAM_SCAN_URL', -99, NULL),
    (-99, 'REG_CHECK_EDIT', -99, 'NO'),
    (-99, 'PRJ_RC_SECURLEVEL_CONSIDER', -99, 'NO'),
    (-99, 'ALLOWED_EXTERNAL_AUTH', -99, NULL),
    (-99, 'SUPPORTED_USER_TYPES', -99, NULL),
    (-99, 'STREAMSCAN_FUNCTIONS', -99, 'NO'),
    (-99, 'EDS_HTTPS', -99, 'NO'),
    (-99, 'CB_FUNCTIONS', -99, 'NO'),
    (-99, 'СЕРВЕР ПРИЛОЖЕНИЙ', -99, NULL),
    (-99, 'MAIL_EXTENTION.ORDER', -99, NULL),
    (-99, 'ArhStoreUrl', -99, NULL),
    (-99, 'ArhExportPath', -99, NULL)
ON CONFLICT DO NOTHING;

-- The default user parameters (owner -99, beside its system ones): those of the administrator.
INSERT INTO USER_PARMS (ISN_USER_OWNER, PARM_NAME, PARM_GROUP, PARM_VALUE)
    SELECT -99, PARM_NAME, PARM_GROUP, PARM_VALUE FROM USER_PARMS WHERE ISN_USER_OWNER = 0
ON CONFLICT DO NOTHING;

-- After a card is saved: the card indexes that hold it (REF_ACCESS_CARD) are its registration card
-- and the cards its journal records were made in; with clear_ctrl_res the control of its
-- resolutions is lifted.
CREATE OR REPLACE FUNCTION delo_rc_save(p_doc bigint, p_kind integer, p_card varchar, p_cab bigint, p_acl varchar) RETURNS integer AS $$
BEGIN
    INSERT INTO REF_ACCESS_CARD (ISN_REF_DOC, DUE, KIND_DOC, DATE_CARD)
    SELECT d.ISN_DOC, c.DUE, d.KIND_DOC, now()
      FROM DOC_RC d
      CROSS JOIN LATERAL (SELECT d.DUE_CARD_REG AS DUE
                          UNION SELECT j.DUE_CORRESP FROM JOURNAL j WHERE j.ISN_DOC = d.ISN_DOC) c
     WHERE d.ISN_DOC = p_doc AND c.DUE IS NOT NULL
    ON CONFLICT (ISN_REF_DOC, DUE) DO NOTHING;
    IF ',' || COALESCE(p_acl, '') || ',' LIKE '%,clear_ctrl_res,%' THEN
        UPDATE RESOLUTION SET CONTROL_STATE = NULL WHERE ISN_REF_DOC = p_doc AND CONTROL_STATE IS NOT NULL;
    END IF;
    RETURN 1;
END $$ LANGUAGE plpgsql;

-- Editing a dossier counter by hand: 0 sets the greatest number, 1 removes a single number.
CREATE OR REPLACE FUNCTION delo_dos_num_change(p_mode integer, p_base varchar, p_year integer, p_num integer) RETURNS integer AS $$
BEGIN
    IF p_mode = 0 THEN
        DELETE FROM DOS_NUMCREATION WHERE BASE_ID = p_base AND YEAR_NUMBER = p_year AND FLAG_MAX = 1 AND USER_ID IS NULL;
        UPDATE DOS_NUMCREATION SET FLAG_MAX = 0 WHERE BASE_ID = p_base AND YEAR_NUMBER = p_year AND FLAG_MAX = 1;
        INSERT INTO DOS_NUMCREATION (BASE_ID, YEAR_NUMBER, CURRENT_NUMBER, FLAG_MAX) VALUES (p_base, p_year, p_num, 1)
            ON CONFLICT (BASE_ID, YEAR_NUMBER, CURRENT_NUMBER) DO UPDATE SET FLAG_MAX = 1;
    ELSE
        DELETE FROM DOS_NUMCREATION WHERE BASE_ID = p_base AND YEAR_NUMBER = p_year AND CURRENT_NUMBER = p_num;
    END IF;
    RETURN p_num;
END $$ LANGUAGE plpgsql;

-- Bar codes of the packages of a register: a_cnt numbers taken from the first open postal range
-- of the expedition department (its current number advances); the range is given back.
CREATE OR REPLACE FUNCTION delo_pbar_get_packs(p_due varchar, p_cnt integer) RETURNS bigint AS $$
DECLARE
    r record;
BEGIN
    SELECT * INTO r FROM POST_RANGE
     WHERE DUE_DEP = p_due AND COALESCE(BLOCKED, 0) = 0 AND COALESCE(CURR_NUMBER, MIN_NUMBER - 1) + p_cnt <= MAX_NUMBER
     ORDER BY WEIGHT, ISN_POST_RANGE LIMIT 1 FOR UPDATE;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Нет свободного диапазона почтовых идентификаторов для подразделения %', p_due;
    END IF;
    UPDATE POST_RANGE SET CURR_NUMBER = COALESCE(CURR_NUMBER, MIN_NUMBER - 1) + p_cnt WHERE ISN_POST_RANGE = r.ISN_POST_RANGE;
    RETURN r.ISN_POST_RANGE;
END $$ LANGUAGE plpgsql;

-- Gives back the last a_cnt numbers of the range whose current number is a_max_number; 1 when done.
CREATE OR REPLACE FUNCTION delo_pbar_return_packs(p_due varchar, p_cnt integer, p_max integer) RETURNS integer AS $$
BEGIN
    UPDATE POST_RANGE SET CURR_NUMBER = CURR_NUMBER - p_cnt
     WHERE ISN_POST_RANGE = (SELECT ISN_POST_RANGE FROM POST_RANGE WHERE DUE_DEP = p_due AND CURR_NUMBER = p_max ORDER BY WEIGHT LIMIT 1);
    RETURN CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$ LANGUAGE plpgsql;

-- files
-- Where a file's content is found: the id in its storage group, or the link into a storage
-- library (PATH and ID of LIB_FILELINK).
ALTER TABLE REF_FILE ADD COLUMN PATH varchar;
-- The storage group of new files: the one the setting Briraria:GrStorage names (the session's
-- briraria.gr_storage), else 2 (the file system, in the folder of the library "GRStorage2") when
-- that library exists, else 0 (the database).
CREATE FUNCTION current_gr_storage() RETURNS integer AS $$
    SELECT COALESCE(NULLIF(current_setting('briraria.gr_storage', true), '')::integer,
        CASE WHEN EXISTS (SELECT 1 FROM LIB_LIBRARY WHERE NAME = 'GRStorage2') THEN 2 ELSE 0 END)
$$ LANGUAGE sql STABLE;
ALTER TABLE REF_FILE ALTER COLUMN GR_STORAGE SET DEFAULT current_gr_storage();
-- Signature bodies are kept in the database.
ALTER TABLE REF_FILE_EDS ADD COLUMN EDS_DATA bytea;
-- Template contents are kept in the database.
ALTER TABLE DOC_TEMPLATES ADD COLUMN CONTENTS bytea;

-- Saves a file record of a card for the workflow command SAVE_FILE_WF: action 1 adds a file
-- (its key is given back), action 2 replaces the content of a file (its size and dates change),
-- any other action changes the file's attributes only. A new file goes to the given storage
-- group, else to the current one. a_access_dues ('|'-separated DUEs), when
-- given, becomes the file's access list.
CREATE FUNCTION save_file(a_action integer, a_isn bigint, a_isn_rc bigint, a_kind_doc integer, a_ext varchar,
    a_description varchar, a_category varchar, a_secur bigint, a_lock text, a_size integer, a_gr_storage integer,
    a_access_dues varchar) RETURNS bigint AS $$
DECLARE
    v_isn bigint := a_isn;
    v_lock integer := CASE WHEN lower(coalesce(a_lock, '0')) IN ('1', 'true', 't') THEN 1 ELSE 0 END;
    v_due varchar;
BEGIN
    IF a_action = 1 THEN
        v_isn := nextval('seq_ref_file');
        INSERT INTO REF_FILE (ISN_REF_FILE, ISN_REF_DOC, KIND_DOC, CATEGORY, SECURLEVEL, NAME, FILESIZE, DESCRIPTION,
            LOCK_FLAG, EDS_CNT, GR_STORAGE, ORDERNUM, INS_DATE, UPD_DATE, UPD_CONTENT_DATE, DONTDEL_FLAG, IS_HIDDEN,
            APPLY_EDS, SEND_ENABLED)
        SELECT v_isn, a_isn_rc, a_kind_doc, a_category, a_secur,
            v_isn::varchar || coalesce('.' || nullif(a_ext, ''), ''), a_size,
            coalesce(nullif(a_description, ''), v_isn::varchar || coalesce('.' || nullif(a_ext, ''), '')),
            v_lock, 0, coalesce(a_gr_storage, current_gr_storage()),
            coalesce((SELECT max(ORDERNUM) FROM REF_FILE WHERE ISN_REF_DOC = a_isn_rc AND KIND_DOC = a_kind_doc), 0) + 1,
            now(), now(), now(), 0, 0, 1, 1;
    ELSE
        IF NOT EXISTS (SELECT 1 FROM REF_FILE WHERE ISN_REF_FILE = v_isn) THEN
            RAISE EXCEPTION 'Не найден файл с ISN_REF_FILE = %', v_isn;
        END IF;
        UPDATE REF_FILE SET
            DESCRIPTION = coalesce(nullif(a_description, ''), DESCRIPTION),
            CATEGORY = coalesce(a_category, CATEGORY),
            SECURLEVEL = coalesce(a_secur, SECURLEVEL),
            LOCK_FLAG = v_lock,
            NAME = CASE WHEN a_action = 2 AND nullif(a_ext, '') IS NOT NULL
                THEN ISN_REF_FILE::varchar || '.' || a_ext ELSE NAME END,
            FILESIZE = CASE WHEN a_action = 2 THEN a_size ELSE FILESIZE END,
            UPD_CONTENT_DATE = CASE WHEN a_action = 2 THEN now() ELSE UPD_CONTENT_DATE END,
            UPD_DATE = now()
        WHERE ISN_REF_FILE = v_isn;
    END IF;
    IF a_access_dues IS NOT NULL THEN
        DELETE FROM REF_FILE_ACCESS WHERE ISN_REF_FILE = v_isn;
        FOREACH v_due IN ARRAY string_to_array(a_access_dues, '|') LOOP
            IF v_due <> '' THEN
                INSERT INTO REF_FILE_ACCESS (ISN_REF_FILE_ACCESS, ISN_REF_FILE, DUE_DEP)
                VALUES (nextval('seq_ref_file_access'), v_isn, v_due);
            END IF;
        END LOOP;
    END IF;
    RETURN v_isn;
END $$ LANGUAGE plpgsql;

-- projects and resolutions
-- Numbering group of a document group: the nearest group up the DUE path (itself first) with
-- DOCNUMBER_FLAG 1, else the group itself.
CREATE FUNCTION dg_numbering_isn(a_due varchar) RETURNS bigint AS $$
    SELECT COALESCE(
        (SELECT g.ISN_NODE FROM DOCGROUP_CL g
          WHERE g.DOCNUMBER_FLAG = 1 AND a_due LIKE g.DUE || '%'
          ORDER BY length(g.DUE) DESC LIMIT 1),
        (SELECT ISN_NODE FROM DOCGROUP_CL WHERE DUE = a_due));
$$ LANGUAGE sql;

-- Project numbers of a numbering group and year: the FLAG_MAX 1 row holds the next number never
-- given; FLAG_MAX 0 rows are numbers given back (USER_ID empty) or reserved by a session.
-- Draws the lowest number given back, else the next one; with a session it stays reserved.
CREATE FUNCTION get_prj_num2(a_isn_dg bigint, a_year integer, a_session varchar, a_base bigint) RETURNS integer AS $$
DECLARE
    v_num integer;
BEGIN
    IF a_isn_dg IS NULL THEN
        RAISE EXCEPTION 'Не найдена группа нумерации проектов.';
    END IF;
    PERFORM pg_advisory_xact_lock(hashtext('PRJ_NUMCREATION:' || a_isn_dg || ':' || a_year || ':' || a_base));
    SELECT MIN(CURRENT_NUMBER) INTO v_num FROM PRJ_NUMCREATION
        WHERE ISN_DOCGROUP = a_isn_dg AND YEAR_NUMBER = a_year AND ISN_NUM_BASE = a_base
          AND COALESCE(FLAG_MAX, 0) = 0 AND USER_ID IS NULL;
    IF v_num IS NOT NULL THEN
        IF a_session IS NULL THEN
            DELETE FROM PRJ_NUMCREATION
                WHERE ISN_DOCGROUP = a_isn_dg AND YEAR_NUMBER = a_year AND ISN_NUM_BASE = a_base AND CURRENT_NUMBER = v_num;
        ELSE
            UPDATE PRJ_NUMCREATION SET USER_ID = a_session, LOCK_TIME = now()
                WHERE ISN_DOCGROUP = a_isn_dg AND YEAR_NUMBER = a_year AND ISN_NUM_BASE = a_base AND CURRENT_NUMBER = v_num;
        END IF;
        RETURN v_num;
    END IF;
    UPDATE PRJ_NUMCREATION SET CURRENT_NUMBER = CURRENT_NUMBER + 1
        WHERE ISN_DOCGROUP = a_isn_dg AND YEAR_NUMBER = a_year AND ISN_NUM_BASE = a_base AND FLAG_MAX = 1
        RETURNING CURRENT_NUMBER - 1 INTO v_num;
    IF v_num IS NULL THEN
        v_num := 1;
        INSERT INTO PRJ_NUMCREATION (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE, FLAG_MAX)
            VALUES (a_isn_dg, a_year, 2, a_base, 1);
    END IF;
    IF a_session IS NOT NULL THEN
        INSERT INTO PRJ_NUMCREATION (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE, FLAG_MAX, USER_ID, LOCK_TIME)
            VALUES (a_isn_dg, a_year, v_num, a_base, 0, a_session, now());
    END IF;
    RETURN v_num;
END $$ LANGUAGE plpgsql;

-- Reserves a project number of a document group for a session.
CREATE FUNCTION reserve_prj_num(a_due varchar, a_year integer, a_session varchar, a_base bigint) RETURNS integer AS $$
    SELECT get_prj_num2(dg_numbering_isn(a_due), a_year, COALESCE(a_session, ''), a_base);
$$ LANGUAGE sql;

-- A saved project took its number: its reservation or return goes and the counter passes it.
CREATE FUNCTION fix_prj_numcreation(a_due varchar, a_year integer, a_num integer, a_base bigint) RETURNS void AS $$
DECLARE
    v_isn bigint := dg_numbering_isn(a_due);
BEGIN
    IF v_isn IS NULL OR a_num IS NULL OR a_num <= 0 THEN
        RETURN;
    END IF;
    PERFORM pg_advisory_xact_lock(hashtext('PRJ_NUMCREATION:' || v_isn || ':' || a_year || ':' || a_base));
    DELETE FROM PRJ_NUMCREATION
        WHERE ISN_DOCGROUP = v_isn AND YEAR_NUMBER = a_year AND ISN_NUM_BASE = a_base
          AND CURRENT_NUMBER = a_num AND COALESCE(FLAG_MAX, 0) = 0;
    UPDATE PRJ_NUMCREATION SET CURRENT_NUMBER = a_num + 1
        WHERE ISN_DOCGROUP = v_isn AND YEAR_NUMBER = a_year AND ISN_NUM_BASE = a_base AND FLAG_MAX = 1 AND CURRENT_NUMBER <= a_num;
    IF NOT EXISTS (SELECT 1 FROM PRJ_NUMCREATION
            WHERE ISN_DOCGROUP = v_isn AND YEAR_NUMBER = a_year AND ISN_NUM_BASE = a_base AND FLAG_MAX = 1) THEN
        INSERT INTO PRJ_NUMCREATION (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE, FLAG_MAX)
            VALUES (v_isn, a_year, a_num + 1, a_base, 1);
    END IF;
END $$ LANGUAGE plpgsql;

-- Gives a project number back: the last one given lowers the counter, another is kept for reuse.
CREATE FUNCTION return_prj_num(a_due varchar, a_year integer, a_num integer, a_base bigint) RETURNS void AS $$
DECLARE
    v_isn bigint := dg_numbering_isn(a_due);
    v_next integer;
BEGIN
    IF v_isn IS NULL OR a_num IS NULL OR a_num <= 0 THEN
        RETURN;
    END IF;
    PERFORM pg_advisory_xact_lock(hashtext('PRJ_NUMCREATION:' || v_isn || ':' || a_year || ':' || a_base));
    DELETE FROM PRJ_NUMCREATION
        WHERE ISN_DOCGROUP = v_isn AND YEAR_NUMBER = a_year AND ISN_NUM_BASE = a_base
          AND CURRENT_NUMBER = a_num AND COALESCE(FLAG_MAX, 0) = 0;
    SELECT CURRENT_NUMBER INTO v_next FROM PRJ_NUMCREATION
        WHERE ISN_DOCGROUP = v_isn AND YEAR_NUMBER = a_year AND ISN_NUM_BASE = a_base AND FLAG_MAX = 1;
    IF v_next IS NULL OR a_num >= v_next THEN
        RETURN;
    END IF;
    IF a_num = v_next - 1 THEN
        UPDATE PRJ_NUMCREATION SET CURRENT_NUMBER = a_num
            WHERE ISN_DOCGROUP = v_isn AND YEAR_NUMBER = a_year AND ISN_NUM_BASE = a_base AND FLAG_MAX = 1;
    ELSE
        INSERT INTO PRJ_NUMCREATION (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE, FLAG_MAX)
            VALUES (v_isn, a_year, a_num, a_base, 0) ON CONFLICT DO NOTHING;
    END IF;
END $$ LANGUAGE plpgsql;

-- Edits of the numbering rows: 0 sets the counter, 1 drops a number given back, 2 releases a
-- reservation.
CREATE FUNCTION change_prj_numcreation(a_mode integer, a_isn_dg bigint, a_year integer, a_num integer, a_base bigint) RETURNS void AS $$
BEGIN
    IF a_mode = 0 THEN
        UPDATE PRJ_NUMCREATION SET CURRENT_NUMBER = a_num
            WHERE ISN_DOCGROUP = a_isn_dg AND YEAR_NUMBER = a_year AND ISN_NUM_BASE = a_base AND FLAG_MAX = 1;
        IF NOT FOUND THEN
            INSERT INTO PRJ_NUMCREATION (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE, FLAG_MAX)
                VALUES (a_isn_dg, a_year, a_num, a_base, 1);
        END IF;
    ELSIF a_mode = 1 THEN
        DELETE FROM PRJ_NUMCREATION
            WHERE ISN_DOCGROUP = a_isn_dg AND YEAR_NUMBER = a_year AND ISN_NUM_BASE = a_base
              AND CURRENT_NUMBER = a_num AND COALESCE(FLAG_MAX, 0) = 0;
    ELSIF a_mode = 2 THEN
        UPDATE PRJ_NUMCREATION SET USER_ID = NULL, LOCK_TIME = NULL
            WHERE ISN_DOCGROUP = a_isn_dg AND YEAR_NUMBER = a_year AND ISN_NUM_BASE = a_base
              AND CURRENT_NUMBER = a_num AND COALESCE(FLAG_MAX, 0) = 0;
    END IF;
END $$ LANGUAGE plpgsql;

-- After a project is written: its year, search number and file count; a current version makes
-- the other versions of its batch not current; the version rows of the batch follow.
CREATE FUNCTION prj_save(a_isn_prj bigint) RETURNS void AS $$
DECLARE
    v_batch bigint;
    v_current integer;
BEGIN
    UPDATE PRJ_RC p SET PRJ_YEAR = EXTRACT(YEAR FROM p.PRJ_DATE),
           FREE_NUM_SEARCH = upper(p.FREE_NUM),
           FILE_COUNT = (SELECT COUNT(*) FROM REF_FILE f WHERE f.ISN_REF_DOC = p.ISN_PRJ AND f.KIND_DOC = 7)
     WHERE p.ISN_PRJ = a_isn_prj
     RETURNING ISN_PRJ_BATCH, CURRENT_FLAG INTO v_batch, v_current;
    IF v_batch IS NULL THEN
        RETURN;
    END IF;
    IF v_current = 1 THEN
        UPDATE PRJ_RC SET CURRENT_FLAG = 0 WHERE ISN_PRJ_BATCH = v_batch AND ISN_PRJ <> a_isn_prj AND CURRENT_FLAG <> 0;
    END IF;
    DELETE FROM PRJ_VERSION WHERE ISN_OWNER IN (SELECT ISN_PRJ FROM PRJ_RC WHERE ISN_PRJ_BATCH = v_batch);
    INSERT INTO PRJ_VERSION (ISN_OWNER, ISN_PRJ, CURRENT_FLAG, PRJ_VERSION)
        SELECT o.ISN_PRJ, p.ISN_PRJ, p.CURRENT_FLAG, p.PRJ_VERSION FROM PRJ_RC o
          JOIN PRJ_RC p ON p.ISN_PRJ_BATCH = o.ISN_PRJ_BATCH WHERE o.ISN_PRJ_BATCH = v_batch;
END $$ LANGUAGE plpgsql;

-- Deletes every version of a project batch with the rows that belong to them.
CREATE FUNCTION prj_rc_delete_batch(a_batch bigint) RETURNS void AS $$
DECLARE
    v_isns bigint[] := ARRAY(SELECT ISN_PRJ FROM PRJ_RC WHERE ISN_PRJ_BATCH = a_batch);
BEGIN
    DELETE FROM REF_FILE_EDS WHERE ISN_REF_FILE IN
        (SELECT ISN_REF_FILE FROM REF_FILE WHERE KIND_DOC = 7 AND ISN_REF_DOC IN (SELECT unnest(v_isns)));
    DELETE FROM REF_FILE_ACCESS WHERE ISN_REF_FILE IN
        (SELECT ISN_REF_FILE FROM REF_FILE WHERE KIND_DOC = 7 AND ISN_REF_DOC IN (SELECT unnest(v_isns)));
    DELETE FROM REF_FILE WHERE KIND_DOC = 7 AND ISN_REF_DOC IN (SELECT unnest(v_isns));
    DELETE FROM REF_LINK WHERE KIND_DOC = 7 AND ISN_REF_DOC IN (SELECT unnest(v_isns));
    DELETE FROM PRJ_REF_SEND WHERE ISN_REF_DOC IN (SELECT unnest(v_isns));
    DELETE FROM PRJ_REF_RUBRIC WHERE ISN_REF_PRJ IN (SELECT unnest(v_isns));
    DELETE FROM PRJ_VISA_SIGN WHERE ISN_PRJ IN (SELECT unnest(v_isns));
    DELETE FROM PRJ_EXEC WHERE ISN_PRJ IN (SELECT unnest(v_isns));
    DELETE FROM PRJ_FOLDER_ITEM WHERE ISN_PRJ IN (SELECT unnest(v_isns));
    DELETE FROM PRJ_FORUM WHERE ISN_PRJ IN (SELECT unnest(v_isns));
    DELETE FROM PRJ_RETURN WHERE ISN_PRJ IN (SELECT unnest(v_isns));
    DELETE FROM DOS_PRJ WHERE ISN_PRJ IN (SELECT unnest(v_isns));
    DELETE FROM AR_PRJ_VALUE WHERE ISN_PRJ IN (SELECT unnest(v_isns));
    DELETE FROM PRJ_VERSION WHERE ISN_PRJ IN (SELECT unnest(v_isns));
    DELETE FROM PRJ_RC WHERE ISN_PRJ_BATCH = a_batch;
END $$ LANGUAGE plpgsql;

-- Deletes one resolution with the rows that belong to it.
CREATE FUNCTION delete_resolution_rows(a_isn bigint) RETURNS void AS $$
BEGIN
    DELETE FROM REF_FILE_EDS WHERE ISN_REF_FILE IN (SELECT ISN_REF_FILE FROM REF_FILE WHERE KIND_DOC = 4 AND ISN_REF_DOC = a_isn);
    DELETE FROM REF_FILE_ACCESS WHERE ISN_REF_FILE IN (SELECT ISN_REF_FILE FROM REF_FILE WHERE KIND_DOC = 4 AND ISN_REF_DOC = a_isn);
    DELETE FROM REF_FILE WHERE KIND_DOC = 4 AND ISN_REF_DOC = a_isn;
    DELETE FROM RESOLUTION_CARD WHERE ISN_RESOLUTION = a_isn;
    DELETE FROM REPLY WHERE ISN_RESOLUTION = a_isn;
    DELETE FROM PROLONGATION WHERE ISN_RESOLUTION = a_isn;
    DELETE FROM RESOLUTION WHERE ISN_RESOLUTION = a_isn;
END $$ LANGUAGE plpgsql;

-- Deletes a resolution: with a_cascade 1 its whole subtree (deepest first); else its children
-- take its parent, after the weights of their new siblings, and their subtrees move a level up.
CREATE FUNCTION del_resolution(a_isn bigint, a_cascade integer) RETURNS void AS $$
DECLARE
    v_parent bigint;
    v_doc bigint;
    v_max bigint;
    r record;
BEGIN
    SELECT ISN_PARENT_RESOLUTION, ISN_REF_DOC INTO v_parent, v_doc FROM RESOLUTION WHERE ISN_RESOLUTION = a_isn;
    IF NOT FOUND THEN
        RETURN;
    END IF;
    PERFORM pg_advisory_xact_lock(hashtext('DOC_RC_FOR_RESOLUTION_TRIT_SAVE:' || v_doc));
    IF a_cascade = 1 THEN
        FOR r IN WITH RECURSIVE sub(isn, depth) AS (
                    SELECT ISN_RESOLUTION, 1 FROM RESOLUTION WHERE ISN_PARENT_RESOLUTION = a_isn
                    UNION ALL
                    SELECT c.ISN_RESOLUTION, sub.depth + 1 FROM RESOLUTION c JOIN sub ON c.ISN_PARENT_RESOLUTION = sub.isn
                     WHERE sub.depth < 1000)
                 SELECT isn FROM sub ORDER BY depth DESC LOOP
            PERFORM delete_resolution_rows(r.isn);
        END LOOP;
    ELSE
        UPDATE RESOLUTION SET LAYER = LAYER - 1 WHERE ISN_RESOLUTION IN (
            WITH RECURSIVE sub(isn, depth) AS (
                SELECT ISN_RESOLUTION, 1 FROM RESOLUTION WHERE ISN_PARENT_RESOLUTION = a_isn
                UNION ALL
                SELECT c.ISN_RESOLUTION, sub.depth + 1 FROM RESOLUTION c JOIN sub ON c.ISN_PARENT_RESOLUTION = sub.isn
                 WHERE sub.depth < 1000)
            SELECT isn FROM sub);
        SELECT COALESCE(MAX(WEIGHT), 0) INTO v_max FROM RESOLUTION
            WHERE ISN_REF_DOC = v_doc AND ISN_PARENT_RESOLUTION IS NOT DISTINCT FROM v_parent AND ISN_RESOLUTION <> a_isn;
        FOR r IN SELECT ISN_RESOLUTION FROM RESOLUTION WHERE ISN_PARENT_RESOLUTION = a_isn ORDER BY WEIGHT LOOP
            v_max := v_max + 1;
            UPDATE RESOLUTION SET ISN_PARENT_RESOLUTION = v_parent, WEIGHT = v_max WHERE ISN_RESOLUTION = r.ISN_RESOLUTION;
        END LOOP;
    END IF;
    PERFORM delete_resolution_rows(a_isn);
END $$ LANGUAGE plpgsql;

-- After a resolution is written: its card list is the cards of its author and its executors.
CREATE FUNCTION res_save(a_isn bigint) RETURNS void AS $$
BEGIN
    DELETE FROM RESOLUTION_CARD WHERE ISN_RESOLUTION = a_isn;
    INSERT INTO RESOLUTION_CARD (ISN_RESOLUTION, DUE)
        SELECT DISTINCT a_isn, d.DEPARTMENT_DUE FROM DEPARTMENT d
         WHERE d.DEPARTMENT_DUE IS NOT NULL
           AND (d.DUE = (SELECT DUE FROM RESOLUTION WHERE ISN_RESOLUTION = a_isn)
                OR d.DUE IN (SELECT DUE FROM REPLY WHERE ISN_RESOLUTION = a_isn));
END $$ LANGUAGE plpgsql;

-- A new visa or signature is not sent, has no term in days and may leave the cabinet's folders.
ALTER TABLE PRJ_VISA_SIGN ALTER COLUMN WAIT_FLAG SET DEFAULT 0;
ALTER TABLE PRJ_VISA_SIGN ALTER COLUMN TERM_FLAG SET DEFAULT 0;
ALTER TABLE PRJ_VISA_SIGN ALTER COLUMN RESERVE_FOLDER_FLAG SET DEFAULT 0;
-- A new resolution has no tree level yet (0), is not confidential and carries no flags.
ALTER TABLE RESOLUTION ALTER COLUMN LAYER SET DEFAULT 0;
ALTER TABLE RESOLUTION ALTER COLUMN CONFIDENTIONAL SET DEFAULT 0;
ALTER TABLE RESOLUTION ALTER COLUMN LEFT_REZOLUTION SET DEFAULT 0;
ALTER TABLE RESOLUTION ALTER COLUMN NOTIFY_AUTHOR SET DEFAULT 0;
ALTER TABLE RESOLUTION ALTER COLUMN CONTROL_DUTY_FLAG SET DEFAULT 0;
ALTER TABLE RESOLUTION ALTER COLUMN CASCADE_EXTENSION SET DEFAULT 0;
-- Rows of the citizen-appeal decision history get their key from the database when none is given.
CREATE SEQUENCE SEQ_SSTU_DECISION_HISTORY START 1000;
ALTER TABLE SSTU_DECISION_HISTORY ALTER COLUMN ISN_SSTU_DECISION_HISTORY SET DEFAULT nextval('seq_sstu_decision_history');

-- user operations
-- The kind of a user audit event (UserAuditEventKindEnum).
ALTER TABLE USER_AUDIT ADD COLUMN EVENT_KIND integer;
-- Removes the database login (role) of a user, when there is one.
CREATE FUNCTION sp_remove_user(p_login varchar) RETURNS void AS $$
BEGIN
    IF EXISTS (SELECT 1 FROM pg_roles WHERE rolname = p_login) THEN
        EXECUTE format('DROP ROLE %I', p_login);
    END IF;
END $$ LANGUAGE plpgsql;
-- Sets a new password of a user's database login (role).
CREATE FUNCTION upd_pasw_by_id(p_login varchar, p_password varchar) RETURNS void AS $$
BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = p_login) THEN
        RAISE EXCEPTION 'Логин % не найден в БД.', p_login;
    END IF;
    EXECUTE format('ALTER ROLE %I WITH PASSWORD %L', p_login, p_password);
END $$ LANGUAGE plpgsql;

-- registries
-- An addressee whose item leaves its registry's package, and is in no other package, is in no
-- registry any more (ISN_REESTR 0), so it can be included again.
CREATE FUNCTION pack_items_deleted() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    UPDATE ref_send SET isn_reestr = 0
     WHERE isn_ref_send = OLD.isn_ref_send AND NOT EXISTS (SELECT 1 FROM pack_items p WHERE p.isn_ref_send = OLD.isn_ref_send);
    RETURN OLD;
END $$;

CREATE TRIGGER pack_items_deleted AFTER DELETE ON pack_items FOR EACH ROW EXECUTE FUNCTION pack_items_deleted();
